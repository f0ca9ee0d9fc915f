using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Jobs 20, 25, 26, 27: tutorial, National Day, Halloween, cheat panel.
public class EventsTests
{
    const string Cheat = "Canvas/Cheat/";
    const string Pumpkins = "Canvas/HalloweenManager/halloweenPop/content/";

    static GuideManager Guide => GuideManager.Instance;
    static int Stars => PlayerPrefs.GetInt("star", 0);

    static void Boot(Action prefs = null, bool fresh = false)
    {
        TestKit.Boot(prefs, fresh);
        EngineHost.Run(1);
    }

    // Forts of the given levels on the storage slots 0, 1, ...
    static void Storage(params int[] levels)
    {
        for (int i = 0; i < levels.Length; i++)
        {
            PlayerPrefs.SetInt("plantform" + i, levels[i]);
        }
    }

    // The fingers on, by name.
    static string Fingers => string.Join(",", Guide.GetComponentsInChildren<UnityEngine.UI.Text>().Where(t => t.text != "").Select(t => t.name));

    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 100 && !done(); i++)
        {
            EngineHost.Run(0.1f);
            Thread.Sleep(100);
        }
    }

    // Job 20: a fresh player is led through buy, merge and drag; each step's mask opening sits
    // on its target and the merge finger runs between the two bought forts.
    [Fact]
    public void TutorialLeadsAFreshPlayerThroughBuyMergeAndDrag()
    {
        Boot(fresh: true);
        Transform hole = Guide.guideMask.GetComponent<Guide>().hole;
        Assert.Equal("buyFinger", Fingers);
        Assert.Equal(Guide.rectBuy.position, hole.position);

        TestKit.Type("tap ShootShop3D/ShootShopShop_Button", "tap ShootShop3D/buy", "wait 1", "tap ShootShop3D/buy", "wait 0.4");
        Assert.False(ShopManager.Instance.gameObject.activeSelf);
        Assert.Equal("mergeFinger", Fingers);
        Assert.Equal(Guide.rectMerge.position, hole.position);
        float x = Guide.mergeFinger.transform.GetChild(0).position.x;
        Assert.InRange(x, Guide.dragStart.position.x, Guide.dragEnd.position.x);

        TestKit.Type("drag Plantform3D/Plantform0/Fort1(Clone) Plantform3D/Plantform1", "wait 3", "tap Canvas/MergePop(Clone)/backBtn", "wait 1");
        Assert.Equal("dragFinger", Fingers);
        TestKit.Type("drag Plantform3D/Plantform1/Fort2(Clone) Plantform3D/Plantform12", "wait 1");

        Assert.Equal("", Fingers);
        Assert.False(Guide.guideMask.activeSelf);
        Assert.Equal(new[] { 2, 1, 1 }, new[] { "BuyGuide", "MergeGuide", "DragGuide" }.Select(k => PlayerPrefs.GetInt(k)));
    }

    // After a restart between the two first buys the merge step has no forts to point at: it ends
    // at once, with no mask left and nothing blocked.
    [Fact]
    public void MergeStepWithoutItsFortsEndsAtOnce()
    {
        Boot(() =>
        {
            PlayerPrefs.SetInt("BuyGuide", 1);
            Storage(1);
        }, fresh: true);
        TestKit.Type("tap ShootShop3D/buy", "wait 1");

        Assert.Equal(1, PlayerPrefs.GetInt("MergeGuide"));
        Assert.False(Guide.mergeGuiding || Guide.guideMask.activeSelf);
        TestKit.Type("tap ShootShop3D/ShootShopShop_Button");
        Assert.True(ShootShop3D.Instance.shop.activeSelf);
    }

    // Closing the popup of a new top level starts the next unlock step (battle from 6, challenge
    // from 10, the wheel through the menu from 12), paused until its target is tapped, which ends
    // it with no finger left.
    [Theory]
    [InlineData(5, "BattleGuide", "battleFinger", "Canvas/Gauntlet/gauntletBtn")]
    [InlineData(9, "ChallengeGuide", "ChallengeFinger", "Canvas/ChallengePop/btn")]
    [InlineData(11, "TurntableGuide", "menuFinger", "Canvas/menuBtn", "Canvas/TurnTable/turntableBtn")]
    public void NewTopLevelStartsItsUnlockStep(int level, string flag, string finger, params string[] taps)
    {
        Boot(() =>
        {
            PlayerPrefs.SetInt("maxFortLv", level);
            PlayerPrefs.SetInt("GameReview", 1);
            PlayerPrefs.SetInt("BattleGuide", level > 5 ? 1 : 0);
            PlayerPrefs.SetInt("ChallengeGuide", level > 9 ? 1 : 0);
            Storage(level, level);
        });
        TestKit.Type("drag Plantform3D/Plantform0/Fort" + level + "(Clone) Plantform3D/Plantform1", "wait 3", "tap Canvas/MergePop(Clone)/backBtn", "wait 0.5");
        Assert.Equal(finger, Fingers);
        Assert.Equal(0, Time.timeScale);

        TestKit.Type(taps.Select(t => "tap " + t).ToArray());
        Assert.Equal("", Fingers);
        Assert.False(Guide.guideMask.activeSelf || Guide.menuGuiding);
        Assert.Equal(1, PlayerPrefs.GetInt(flag));
    }

    // The bank step starts on the menu (third buy short of gold, from level 5): opening the menu
    // hands over to the piggy bank's finger (the bank then offers its free claim), and the forts
    // can be dragged again afterwards.
    [Fact]
    public void BankStepGoesThroughTheMenuToThePiggyBank()
    {
        Boot(() =>
        {
            PlayerPrefs.SetInt("BankGuide", 0);
            PlayerPrefs.SetInt("maxFortLv", 5);
            PlayerPrefs.SetString("Gold", "0");
            Storage(5);
        });
        TestKit.Type("tap ShootShop3D/buy", "wait 0.5", "tap ShootShop3D/buy", "wait 0.5");
        Assert.Equal("", Fingers);
        TestKit.Type("tap ShootShop3D/buy", "wait 0.1");
        Assert.Equal("menuFinger", Fingers);

        TestKit.Type("tap Canvas/menuBtn");
        Assert.Equal("bankFinger", Fingers);
        Assert.Equal(Guide.rectBank.position, Guide.guideMask.GetComponent<Guide>().hole.position);
        TestKit.Type("tap Canvas/PiggyGold/piggyBtn");
        GameObject sound = UnityEngine.Object.FindObjectsOfType<AudioSource>().First(s => s.clip.name == "openPiggyAudio").gameObject;
        TestKit.Type("tap Canvas/PiggyGold/piggyPop/freeBtn", "tap Canvas/Menu3D/menu/closeBtn", "wait 1");
        Assert.Equal("", Fingers);
        Assert.Equal(1, PlayerPrefs.GetInt("BankGuide"));
        // The bank's opening sound goes back to the audio pool.
        Assert.True(sound != null && !sound.activeSelf);

        TestKit.Type("drag Plantform3D/Plantform0/Fort5(Clone) Plantform3D/Plantform11", "wait 1");
        Assert.Equal(5, PlayerPrefs.GetInt("plantform11"));
    }

    // A buy on full storage from level 8 starts the auto-merge step (the game paused until it is
    // done: no shut menu's closing resumes it); once that is done, a full
    // buy with a fort more than 8 levels down starts the trash step, where only that fort moves.
    [Fact]
    public void FullStorageLeadsToTheAutoMergeThenTheTrashStep()
    {
        Boot(() =>
        {
            PlayerPrefs.SetInt("AutoGuide", 0);
            PlayerPrefs.SetInt("TrashGuide", 0);
            PlayerPrefs.SetInt("maxFortLv", 12);
            Storage(3, 4, 5, 6, 7, 8, 9, 10, 11, 12);
        });
        TestKit.Type("tap ShootShop3D/buy", "wait 0.5");
        Assert.Equal("autoFinger", Fingers);
        Assert.Equal(0, Time.timeScale);
        TestKit.Type("tap ShootShop3D/Automerge_3DBtn", "tap Canvas/AutoMergePop/autoMergePop/closeBtn", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("AutoGuide"));

        TestKit.Type("tap ShootShop3D/buy", "wait 0.1");
        Assert.Equal("trashFinger", Fingers);
        TestKit.Type("drag Plantform3D/Plantform1/Fort4(Clone) Trash", "drag Plantform3D/Plantform0/Fort3(Clone) Plantform3D/Plantform11");
        Assert.Equal(new[] { 3, 4, 0 }, new[] { 0, 1, 11 }.Select(i => PlayerPrefs.GetInt("plantform" + i)));
        TestKit.Type("drag Plantform3D/Plantform0/Fort3(Clone) Trash", "wait 0.1");

        Assert.Equal("", Fingers);
        Assert.Equal(0, PlayerPrefs.GetInt("plantform0"));
        Assert.Equal(1, PlayerPrefs.GetInt("TrashGuide"));
    }

    // Job 25: on an event day (the flag of today's reset) the entry starts the round: two waves
    // of one-hit bricks, then the popup with the stars they paid; the entry is gone until the
    // next reset.
    [Fact]
    public void NationalDayRoundPaysStarsAndShowsThem()
    {
        TestKit.StartTimeServer();
        Boot(() =>
        {
            PlayerPrefs.SetInt("guoqing", 1);
            foreach (int i in new[] { 10, 11, 13, 14 })
            {
                PlayerPrefs.SetInt("plantform" + i, 5);
            }
        });
        GuoQing guoQing = GuoQing.Instance;
        Until(() => guoQing.guoqing.activeSelf);
        int before = Stars;
        TestKit.Type("tap Canvas/GuoQing/guoqing");
        // The forts, beside the middle, left facing straight ahead by the screen clear
        foreach (int i in new[] { 10, 11, 13, 14 })
        {
            Transform fort = Plantform3D.Instance.plantforms_go[i];
            fort.GetComponent<TankController>().StopAimNearestBrick();
            fort.forward = Vector3.forward;
        }
        Assert.Equal(8, UnityEngine.Object.FindObjectsOfType<BrickGuoQing>().Length);
        for (int i = 0; i < 600 && !guoQing.pop.activeSelf; i++)
        {
            EngineHost.Run(0.1f);
        }
        EngineHost.Run(2);

        // (a star brick of the field, back after the round, may pay one more meanwhile)
        int shown = int.Parse(guoQing.popNumber.text.TrimStart('+'));
        Assert.True(shown > 0 && Stars - before >= shown);
        Assert.Equal(0, PlayerPrefs.GetInt("guoqing"));
        TestKit.Type("tap Canvas/GuoQing/pop/closeBtn");
        Assert.False(guoQing.pop.activeSelf || guoQing.guoqing.activeSelf);
    }

    // The daily reset (network time in local time, less 4 hours) sets the event flag from 1 to 7
    // October and clears it on any other new day; answers without the time are asked again.
    [Theory]
    [InlineData("2026-10-01T03:59:00", 0, 0)]
    [InlineData("2026-10-01T04:00:00", 1, 0)]
    [InlineData("2026-10-08T03:00:00", 1, 0)]
    [InlineData("2026-10-08T04:00:00", 0, 0)]
    [InlineData("2026-11-03T12:00:00", 0, 0)]
    [InlineData("2026-10-02T12:00:00", 1, 2)]
    public void EventFlagIsSetOnlyInTheFirstWeekOfOctober(string now, int flag, int garbled)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Task.Run(() => Answer(listener, DateTimeOffset.Parse(now).ToUnixTimeMilliseconds(), garbled));
        // This test's time server, through the tests' proxy (set up by TestKit), before the scene asks it
        Assert.NotEmpty(TestKit.Guides);
        WebProxy proxy = (WebProxy)HttpClient.DefaultProxy;
        Uri server = proxy.Address;
        proxy.Address = new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        try
        {
            TestKit.Boot(() =>
            {
                PlayerPrefs.SetInt("DayOfYear", 0);
                PlayerPrefs.SetInt("guoqing", 1 - flag);
            });
            Until(() => PlayerPrefs.GetInt("DayOfYear") != 0);
        }
        finally
        {
            proxy.Address = server;
            listener.Stop();
        }
        Assert.Equal(flag, PlayerPrefs.GetInt("guoqing"));
        Assert.Equal(flag == 1, GuoQing.Instance.guoqing.activeSelf);
    }

    // Answers every request (the daily reset's and the leaderboard's) until the listener stops,
    // the first few with a busy page.
    static void Answer(TcpListener listener, long ms, int garbled)
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (SocketException)
            {
                return;
            }
            using (client)
            {
                NetworkStream stream = client.GetStream();
                StreamReader reader = new StreamReader(stream);
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                string body = garbled-- > 0 ? "busy" : "0=" + ms;
                byte[] bytes = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }

    // Job 26: in the event the entry opens the pumpkin shop; a tier paid for gives its stars and
    // stays claimed, one too dear gives a tip only; leaving resumes the game.
    [Fact]
    public void HalloweenTradesPumpkinsForStars()
    {
        Boot(() =>
        {
            PlayerPrefs.SetInt("InHalloween", 1);
            PlayerPrefs.SetInt("HalloweenNumber", 350);
        });
        TestKit.Type("tap Canvas/HalloweenManager/halloweenEnter", "tap " + Pumpkins + "claim0", "tap " + Pumpkins + "claim2", "wait 0.1");

        Assert.Equal(25, Stars);
        Assert.Equal(250, PlayerPrefs.GetInt("HalloweenNumber"));
        Assert.Equal(new[] { 1, 0 }, new[] { 0, 2 }.Select(i => PlayerPrefs.GetInt("Halloween" + i)));
        Assert.Contains("Tip(Clone)", TestKit.Type("screen Canvas"));
        Assert.Equal(0, Time.timeScale);
        TestKit.Type("tap " + Pumpkins + "backBtn", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(HalloweenManager.Instance.halloweenPop.activeSelf);
    }

    static string[] Code(int a, int b, int c)
    {
        return Enumerable.Repeat("tap Canvas/CheatBtn/point1", a).Concat(Enumerable.Repeat("tap Canvas/CheatBtn/point2", b))
            .Concat(Enumerable.Repeat("tap Canvas/CheatBtn/point3", c)).Prepend("tap Canvas/CheatBtn").Append("wait 0.2").ToArray();
    }

    // Job 27: the tap code opens the panel; an empty field does nothing, filled ones pay stars and
    // gold and set the league; reset wipes the player and reloads the scene.
    [Fact]
    public void CheatPanelPaysAndResetsThePlayer()
    {
        Boot(() => PlayerPrefs.SetInt("maxFortLv", 5));
        TestKit.Type(Code(6, 2, 8));
        TestKit.Type("tap " + Cheat + "starBtn", "type " + Cheat + "gold 5000", "tap " + Cheat + "goldBtn");
        Assert.Equal(0, Stars);
        TestKit.Type("type " + Cheat + "star 100", "tap " + Cheat + "starBtn", "type " + Cheat + "rand 3", "tap " + Cheat + "randBtn", "tap " + Cheat + "unlockShopBtn", "wait 3");
        Assert.Equal(100, Stars);
        Assert.Equal("6000", PlayerPrefs.GetString("Gold"));
        Assert.Equal(3, PlayerPrefs.GetInt("league"));
        Assert.Equal("bronze1", League.Instance.leagueName.text);
        Assert.Equal(50, PlayerPrefs.GetInt("maxFortLv"));

        TestKit.Type("tap " + Cheat + "resetBtn", "wait 1");
        Assert.False(PlayerPrefs.HasKey("league"));
        Assert.True(Guide.buyGuiding);
        Assert.Equal("1,000", TestKit.Type("screen Canvas/Gold").Split(": ")[1].Trim());
    }

    // The panel opens on exactly 6, 2 and 8 taps after the start tap; too many on any hotspot
    // keeps it shut until the code is started again.
    [Theory]
    [InlineData(6, 2, 8, true)]
    [InlineData(7, 2, 8, false)]
    [InlineData(6, 2, 7, false)]
    public void CheatTapCodeIsSixTwoEight(int a, int b, int c, bool opens)
    {
        Boot();
        TestKit.Type(Code(a, b, c));
        Assert.Equal(opens, Commands.Find("Canvas/Cheat").activeSelf);
        TestKit.Type(Code(6, 2, 8));
        Assert.True(Commands.Find("Canvas/Cheat").activeSelf);
    }
}
