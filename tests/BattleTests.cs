using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests
{
    // A player of this best level, with forts of it on slots 10-14 or none.
    static void Player(int level, bool forts = true)
    {
        PlayerPrefs.SetInt("maxFortLv", level);
        for (int i = 10; i < 15 && forts; i++)
        {
            PlayerPrefs.SetInt("plantform" + i, level);
        }
    }

    // Taps the battle's tap area eight times a second (or only waits) until the result shows.
    static BattleSettle Fight(bool tapping)
    {
        BattleSettle settle = Battle.Instance.settlePop.GetComponent<BattleSettle>();
        for (int i = 0; i < 400 && !settle.gameObject.activeSelf; i++)
        {
            if (tapping && Battle.Instance.aimArea.activeInHierarchy)
            {
                TestKit.Type("tap Canvas/BattleUI/BattleTargetingSelf");
            }
            EngineHost.Run(0.125f);
        }
        return settle;
    }

    // Job 23: forts on slots 10-14 open a battle, are matched, win by tapping and lose without,
    // each result paying stars and score; the rival's forts fire and the bricks march meanwhile.
    [Fact]
    public void BattleIsMatchedFoughtAndSettled()
    {
        TestKit.Boot(() => Player(12));
        EngineHost.Run(1);
        TestKit.Type("tap Canvas/Battle/battle", "wait 1", "tap Canvas/Battle/battlePop/battle/enterBattleBtn");
        Assert.True(Battle.Instance.match.activeSelf);
        TestKit.Type("wait 6");
        Assert.True(Battle.Instance.battling);
        Assert.All(BattleFort.Instance.plantform, p => Assert.Equal(12, p.GetComponentInChildren<ShootBall3D>().fortLv));
        Assert.Contains(BattleFort.Instance.ioPlantform, p => p.GetComponentInChildren<ShootBall3D>()?.shootSwitch == true);

        BattleSettle won = Fight(true);
        Assert.True(won.transform.Find("win").gameObject.activeSelf);
        Assert.InRange(won.starInt, 1, 3);
        Assert.InRange(won.integralInt, 10, 24);
        int stars = won.starInt;
        TestKit.Type("tap Canvas/BattleSettle/sureBtn", "wait 1");
        Assert.Equal(stars, PlayerPrefs.GetInt("star"));
        Assert.Equal(200 + won.integralInt, PlayerPrefs.GetInt("PlayerIntegral"));
        Assert.False(Battle.Instance.battling);

        int score = PlayerPrefs.GetInt("PlayerIntegral");
        TestKit.Type("tap Canvas/Battle/battlePop/battle/enterBattleBtn", "wait 6");
        BattleSettle lost = Fight(false);
        Assert.True(lost.transform.Find("fail").gameObject.activeSelf);
        Assert.InRange(lost.integralInt, -20, -11);
        TestKit.Type("tap Canvas/BattleSettle/sureBtn", "wait 1");
        Assert.Equal(stars, PlayerPrefs.GetInt("star"));
        Assert.Equal(score + lost.integralInt, PlayerPrefs.GetInt("PlayerIntegral"));
    }

    // Job 23: the invitation comes after its delay; declined, it comes again later; accepted, the
    // battle starts against the inviter and its settle does not reopen the battle popup.
    [Fact]
    public void GauntletIsDeclinedThenAccepted()
    {
        TestKit.Boot(() => Player(6, false));
        Gauntlet gauntlet = Gauntlet.Instance;
        EngineHost.Run(151);
        TestKit.Type("tap Canvas/Gauntlet/gauntletBtn");
        Assert.Contains(gauntlet.ioName, gauntlet.content.text);
        Assert.Equal(0, Time.timeScale);
        TestKit.Type("tap Canvas/Gauntlet/gauntletPop/cancelBtn");
        Assert.False(gauntlet.gauntletPop.activeSelf);
        Assert.False(Battle.Instance.battling);

        EngineHost.Run(351);
        TestKit.Type("tap Canvas/Gauntlet/gauntletBtn", "tap Canvas/Gauntlet/gauntletPop/sureBtn", "wait 3");
        Assert.True(Battle.Instance.battling);
        Assert.Equal(gauntlet.ioName, Battle.Instance.ioNameText2.text);
        Fight(false);
        TestKit.Type("tap Canvas/BattleSettle/sureBtn", "wait 1");
        Assert.False(Battle.Instance.battlePop.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    // Job 23: the 50 rivals drift with the network time (one step per 20 minutes away) and the
    // leaderboard ranks the player among them.
    [Fact]
    public void LeaderboardDriftsAndRanksThePlayer()
    {
        int minutes = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 60);
        TestKit.StartTimeServer();
        TestKit.Boot(() =>
        {
            Player(6, false);
            PlayerPrefs.SetInt("PlayerIntegral", 3000);
            PlayerPrefs.SetInt("MinOfYear", minutes - 100);
            for (int i = 0; i < 50; i++)
            {
                PlayerPrefs.SetInt("BattleIO_Integral" + i, 2500);
            }
        });
        for (int i = 0; i < 200 && PlayerPrefs.GetInt("MinOfYear") < minutes; i++)
        {
            Thread.Sleep(10);
            EngineHost.Run(0.1f);
        }
        int[] rivals = Enumerable.Range(0, 50).Select(i => PlayerPrefs.GetInt("BattleIO_Integral" + i)).ToArray();
        Assert.All(rivals, r => Assert.InRange(r, 2500 - 25, 2500 + 95));
        Assert.Contains(rivals, r => r != 2500);

        TestKit.Type("tap Canvas/Battle/battle", "wait 1", "tap Canvas/Battle/battlePop/battle/rankBtn");
        BattleRank rank = Commands.Find("Canvas/BattleRank").GetComponent<BattleRank>();
        Assert.Equal("1", rank.myRank.text);
        Assert.Equal("3000", rank.myIntegral.text);
        Assert.Equal(rivals.Max().ToString(), rank.cellParent.GetChild(1).Find("integral").GetComponent<Text>().text);
        TestKit.Type("tap Canvas/BattleRank/closeBtn");
        Assert.False(rank.gameObject.activeSelf);
    }

    // The rival's lead fort is level (score-200)/50+10; its other four share score/10-10 levels,
    // none above the lead (high scores: four at the lead level).
    [Fact]
    public void RivalTeamFollowsTheScore()
    {
        TestKit.Boot(() => Player(8));
        Commands.Find("BattleFort").SetActive(true);
        foreach (int score in new[] { 100, 200, 500, 1200, 2000 })
        {
            BattleFort.Instance.ClearFort();
            EngineHost.Frame();
            BattleFort.Instance.GenerateIoFort(score);
            int lead = (Math.Max(score, 200) - 200) / 50 + 10;
            int[] levels = BattleFort.Instance.ioPlantform.Select(p => p.GetComponentInChildren<ShootBall3D>()?.fortLv ?? 0).ToArray();
            Assert.Equal(lead, levels.Max());
            Assert.Equal(lead, BattleBrickGenerate.Instance.main);
            Assert.Equal(lead + Math.Min(Math.Max(score, 200) / 10 - 10, 4 * lead), levels.Sum());
        }
    }

    // Below a score of 200 the rival shown is the one fielded: a lead of level 10.
    [Fact]
    public void RivalBelowTwoHundredIsShownAsFielded()
    {
        TestKit.Boot(() =>
        {
            Player(12);
            PlayerPrefs.SetInt("PlayerIntegral", -300);
        });
        EngineHost.Run(1);
        TestKit.Type("tap Canvas/Battle/battle", "wait 1", "tap Canvas/Battle/battlePop/battle/enterBattleBtn", "wait 6");

        Assert.True(Battle.Instance.battling);
        ShootBall3D lead = FortManager3D.Instance.forts[9].Find("RealTank").GetComponent<ShootBall3D>();
        Assert.Equal(Conversion.StringUnit(1 / lead.shootRate * lead.shootAtack), Battle.Instance.ioPower.text);
    }

    // The result pays its stars while today's battle stars stay within 50, and its score always.
    [Fact]
    public void SettlePaysStarsUnderTheDailyCap()
    {
        TestKit.Boot(() =>
        {
            Player(8);
            PlayerPrefs.SetInt("BattleStar", 46);
        });
        BattleSettle settle = Battle.Instance.settlePop.GetComponent<BattleSettle>();
        foreach ((int star, int integral, int paid) in new[] { (3, 15, 3), (2, 12, 0), (0, -14, 0) })
        {
            int stars = PlayerPrefs.GetInt("star");
            int score = PlayerPrefs.GetInt("PlayerIntegral", 200);
            settle.starInt = star;
            settle.integralInt = integral;
            settle.gameObject.SetActive(true);
            Assert.Equal(paid > 0 ? "+" + paid : "Today's reward is full", settle.rewardText.text);
            TestKit.Type("tap Canvas/BattleSettle/sureBtn", "wait 1", "tap Canvas/Battle/battlePop/battle/closeBtn", "wait 1");
            Assert.Equal(stars + paid, PlayerPrefs.GetInt("star"));
            Assert.Equal(score + integral, PlayerPrefs.GetInt("PlayerIntegral"));
        }
    }
}
