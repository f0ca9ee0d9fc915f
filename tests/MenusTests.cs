using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenusTests
{
    // Job 16: with no forts the bricks reach the line: the alarm flashes on their way, then every
    // brick is destroyed and paid into the piggy bank and the alarm goes dark.
    [Fact]
    public void ABrickAtTheLineClearsTheScreenAndStopsTheAlarm()
    {
        TestKit.Boot();
        bool warned = false;
        for (int i = 0; i < 3600 && PlayerPrefs.GetString("PiggyGold", "0") == "0"; i++)
        {
            EngineHost.Frame();
            warned |= Alarm.Instance.alarm.color.a > 0;
        }
        Assert.True(warned);
        Assert.True(float.Parse(PlayerPrefs.GetString("PiggyGold")) > 0);
        Assert.All(GameObject.FindGameObjectsWithTag("Brick"), brick => Assert.True(brick.transform.position.z < 0));

        EngineHost.Run(1.5f);
        Assert.Equal(0, Alarm.Instance.alarm.color.a);
    }

    // Job 17: the menu opens over a paused game with the forts' power and the best fort's model;
    // a second tap while it is open is ignored; closing resumes the game.
    [Fact]
    public void MenuPausesAndShowsPowerAndBestFort()
    {
        TestKit.Boot(() => LeagueTests.Forts(3));
        EngineHost.Run(1);
        TestKit.Type("tap Canvas/menuBtn", "wait 0.5", "tap Canvas/menuBtn");

        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, Gold.Instance.popCount);
        Assert.Equal(Vector3.one, Menu3D.Instance.menu.transform.localScale);
        Assert.Equal("22", Commands.Find("Canvas/Menu3D/menu/english/curPowerE/Text").GetComponent<Text>().text);
        Assert.Equal("Model3(Clone)", Menu3D.Instance.fortParent.GetChild(0).name);

        TestKit.Type("tap Canvas/Menu3D/menu/closeBtn", "wait 0.5");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Gold.Instance.popCount);
    }

    // The menu's bonuses: discount = rank discount (5) + the discount card's cut (card 2: 5%);
    // attack = rank attack (20) + the attack card's gain (card 3: 10%) + challenge points' (1.6: 60%).
    [Fact]
    public void MenuBonusesAddRankCardsAndChallengePoints()
    {
        TestKit.Boot(() =>
        {
            PlayerPrefs.SetInt("downLevel", 2);
            PlayerPrefs.SetInt("upLevel", 3);
            PlayerPrefs.SetFloat("pointAdd", 1.6f);
            PlayerPrefs.SetFloat("rankAddition_ATK", 20);
            PlayerPrefs.SetFloat("rankAddition_DISCOUNT", 5);
        });
        EngineHost.Run(1);
        TestKit.Type("tap Canvas/menuBtn");

        Assert.Equal("10.0%", Menu3D.Instance.sale.text);
        Assert.Equal("90.0%", Menu3D.Instance.atk.text);
    }

    // Job 18: holding in the aim band turns the forts on the shooting slots to the floor point
    // under the finger (the release turns them a step back), storage forts stay; on release they
    // aim by themselves again.
    [Fact]
    public void HoldingInTheAimBandTurnsTheShootingForts()
    {
        TestKit.Boot(() =>
        {
            LeagueTests.Forts(3);
            PlayerPrefs.SetInt("plantform0", 3);
        });
        EngineHost.Run(1);
        Transform shooting = Plantform3D.Instance.plantforms_go[10];
        Transform storage = Plantform3D.Instance.plantforms_go[0];
        Vector3 stored = storage.forward;
        Ray ray = Camera.main.ScreenPointToRay(Commands.ScreenPoint(Commands.Find("Canvas/TargetingSelf")));
        Vector3 floor = ray.origin - ray.direction * (ray.origin.y / ray.direction.y);

        TestKit.Type("hold Canvas/TargetingSelf 5");
        Assert.InRange(Vector3.Dot(shooting.forward, (shooting.position - floor).normalized), 0.97f, 1.001f);
        Assert.Equal(stored, storage.forward);
        Assert.Equal(1, PlayerPrefs.GetInt("AimGuide"));

        EngineHost.Run(3);
        Assert.False(BattleTargeting.Instance.targeting_self);
        // level again, with a brick at the fort's height
        Assert.InRange(shooting.forward.y, -0.02f, 0.02f);
    }

    // Job 19: dragging up moves the camera to its far end (GameAdaptation: 39 beyond its start)
    // and stops there; dragging down brings it back to the start.
    [Fact]
    public void DraggingScrollsTheCameraBetweenItsEnds()
    {
        TestKit.Boot();
        EngineHost.Run(1);
        float start = Camera.main.transform.position.z;
        Assert.Equal(start + 39, ScrollView3D.Instance.cameraEndPos.z);

        for (int i = 0; i < 6; i++)
        {
            TestKit.Type("drag ScrollView3D Walls/WallFar", "wait 0.1");
        }
        Assert.InRange(Camera.main.transform.position.z, start + 37, start + 45);
        for (int i = 0; i < 6; i++)
        {
            TestKit.Type("drag ScrollView3D ShootShop3D/buy", "wait 0.1");
        }
        Assert.InRange(Camera.main.transform.position.z, start - 3, start + 3);
    }

    // Job 21: the settings open over a paused game; each toggle saves its state and shows it,
    // a second tap turns it back; closing resumes the game.
    [Fact]
    public void SettingsTogglesAreSaved()
    {
        TestKit.Boot();
        EngineHost.Run(1);
        TestKit.Type("tap Canvas/settingBtn", "wait 0.5", "tap Canvas/Setting/settingPop/Audio_Menu",
            "tap Canvas/Setting/settingPop/Taptic_Menu", "tap Canvas/Setting/settingPop/Taptic_Menu");

        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, PlayerPrefs.GetInt("audioSwitch", 1));
        Assert.Equal(1, PlayerPrefs.GetInt("Taptic", 0));
        Assert.Equal("close", Commands.Find("Canvas/Setting/settingPop/Audio_Menu").GetComponent<Image>().sprite.name);

        TestKit.Type("tap Canvas/Setting/settingPop/closeBtn", "wait 0.5");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Commands.Find("Canvas/Setting/settingPop").activeSelf);
    }

    // The toggles are obeyed: sound off, the menu plays nothing; vibration off, the settings
    // button does not vibrate (TapticUI reads the toggle's "Taptic"); both on again, they do.
    [Fact]
    public void SoundAndVibrationOffAreObeyed()
    {
        TestKit.Boot(() =>
        {
            PlayerPrefs.SetInt("audioSwitch", 0);
            PlayerPrefs.SetInt("Taptic", 0);
        });
        EngineHost.Run(1);
        Assert.DoesNotContain("Haptic", Logged("tap Canvas/settingBtn"));
        Assert.Null(AudioManager.Instance.PlayAudio("menu"));

        TestKit.Type("tap Canvas/Setting/settingPop/Audio_Menu", "tap Canvas/Setting/settingPop/Taptic_Menu",
            "tap Canvas/Setting/settingPop/closeBtn", "wait 0.5");
        Assert.Contains("Haptic: light", Logged("tap Canvas/settingBtn"));
        Assert.NotNull(AudioManager.Instance.PlayAudio("menu"));
    }

    // What the game logs while the lines run.
    static string Logged(params string[] lines)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            TestKit.Type(lines);
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
