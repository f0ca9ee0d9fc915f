using UnityEngine;
using Xunit;

public class MainScreenTests
{
    // Job 1: saved forts come back on the shooting slots, shoot the bricks, and gold and the
    // league bar grow.
    [Fact]
    public void SavedFortsEarnGoldAndFillTheLeagueBar()
    {
        TestKit.Boot(() =>
        {
            PlayerPrefs.SetInt("maxFortLv", 3);
            for (int i = 10; i < 15; i++)
            {
                PlayerPrefs.SetInt("plantform" + i, 3);
            }
        });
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
