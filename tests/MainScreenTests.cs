using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MainScreenTests
{
    // Job 1: saved forts come back on the shooting slots, shoot the bricks, and gold and the
    // league bar grow.
    [Fact]
    public void SavedFortsEarnGoldAndFillTheLeagueBar()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "idle3d-" + Guid.NewGuid().ToString("N"), "PlayerPrefs.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(prefs));
        EngineHost.PrefsPath = prefs;
        EngineHost.Reset();
        foreach (string guide in new[] { "MergeGuide", "DragGuide", "AimGuide", "SpeedUpGuide", "UFOGuide", "TrashGuide", "AutoGuide", "BankGuide", "RankGuide" })
        {
            PlayerPrefs.SetInt(guide, 1);
        }
        PlayerPrefs.SetInt("BuyGuide", 2);
        PlayerPrefs.SetInt("maxFortLv", 3);
        for (int i = 10; i < 15; i++)
        {
            PlayerPrefs.SetInt("plantform" + i, 3);
        }
        PlayerPrefs.Save();

        Commands.Boot(prefs);
        EngineHost.Run(1);
        for (int i = 10; i < 15; i++)
        {
            Assert.Equal(3, Plantform3D.Instance.plantforms_go[i].Find("RealTank").GetComponent<ShootBall3D>().fortLv);
        }
        EngineHost.Run(60);

        Assert.True(float.Parse(PlayerPrefs.GetString("Gold", "1000")) > 1000);
        Assert.True(Progress.Instance.slider.value > 0);
    }
}
