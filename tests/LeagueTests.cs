using System.Globalization;
using UnityEngine;
using Xunit;

public class LeagueTests
{
    // Five forts of a level on the shooting slots.
    public static void Forts(int level)
    {
        PlayerPrefs.SetInt("maxFortLv", level);
        for (int i = 10; i < 15; i++)
        {
            PlayerPrefs.SetInt("plantform" + i, level);
        }
    }

    // Job 15: a full bar offers the next league; with enough power the rank-up moves the league
    // up, sets the bar to the new target and shows the new rank.
    [Fact]
    public void FullBarRanksUpAndTheLeagueShowsIt()
    {
        TestKit.Boot(() =>
        {
            Forts(3);
            PlayerPrefs.SetFloat("leagueProgress", 300);
        });
        EngineHost.Run(1);
        TestKit.Type("tap Canvas/Progress/nextLeague", "tap Canvas/Progress/suggestPop/upButton", "wait 1");

        Assert.Equal(1, PlayerPrefs.GetInt("league"));
        Assert.Equal(1, PlayerPrefs.GetInt("maxLeague"));
        Assert.False(Progress.Instance.suggestPop.activeSelf);
        Assert.Equal(4500, Progress.Instance.slider.maxValue);
        Assert.Equal("bronze3", League.Instance.mainName.text);
        Assert.True(Commands.Find("Canvas/RankPop(Clone)").activeSelf);
    }

    // Under the next league's power (42 for league 2; five level-3 forts make 22) the rank-up
    // only asks; a weak player's rank-down goes straight to the ad and back to the lower target.
    [Fact]
    public void RankUpWhileUnderpoweredAsksAndRankDownGoesThroughTheAd()
    {
        TestKit.Boot(() =>
        {
            Forts(3);
            PlayerPrefs.SetInt("league", 1);
            PlayerPrefs.SetInt("maxLeague", 1);
            PlayerPrefs.SetFloat("leagueProgress", 4500);
        });
        EngineHost.Run(1);
        TestKit.Type("tap Canvas/Progress/nextLeague", "tap Canvas/Progress/suggestPop/upButton");
        Assert.True(Progress.Instance.upgradePop.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("league"));

        TestKit.Type("tap Canvas/Progress/suggestPop/upgradePop/cancleBtn", "tap Canvas/Progress/suggestPop/downButton", "wait 3");
        Assert.Equal(0, PlayerPrefs.GetInt("league"));
        Assert.Equal("bronze4", League.Instance.leagueName.text);
        Assert.Equal(300, Progress.Instance.slider.maxValue);
    }

    // A league's target is three times a fort level's start price, and the piggy bank's caps,
    // twice that, leave it alone; power is attack times fire rate over the forts, times the
    // attack card (card 3: 1.1) and the rank bonus (20%).
    [Fact]
    public void LeagueTargetsAndPower()
    {
        TestKit.Boot(() =>
        {
            Forts(3);
            PlayerPrefs.SetInt("upLevel", 3);
            PlayerPrefs.SetFloat("rankAddition_ATK", 20);
        });
        EngineHost.Run(1);

        Assert.Equal(300, League.Instance.leagueTarget[0]);
        Assert.Equal(4500, League.Instance.leagueTarget[1]);
        Assert.Equal(13950, League.Instance.leagueTarget[2], 0);
        Assert.Equal(600, PiggyGold.Instance.goldSlider.maxValue);
        Assert.Equal(22 * 1.1 * 1.2, Progress.Instance.GetCurPower(), 3);
        Assert.Equal(6, Progress.Instance.GetNextPower());
    }

    // On a Chinese system the rank shows by its Chinese name: every badge has one, the last
    // league's too, where the rank-up is off.
    [Fact]
    public void EveryRankHasItsChineseName()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("zh-CN");
        try
        {
            TestKit.Boot(() =>
            {
                PlayerPrefs.SetInt("league", 45);
                PlayerPrefs.SetFloat("leagueProgress", 1e26f);
            });
            EngineHost.Run(1);
            Assert.Equal("不朽传说1", League.Instance.mainName.text);
            Assert.All(League.Instance.leagues, badge => Assert.True(League.Instance.fortChineseName.ContainsKey(badge.name)));

            TestKit.Type("tap Canvas/Progress/nextLeague");
            Assert.False(Progress.Instance.upButton.interactable);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    // Five screen clears above the first league open the suggestion with the tip over the down
    // button: the downgrade guide, a free downgrade.
    [Fact]
    public void FiveClearsOfferAFreeDowngrade()
    {
        TestKit.Boot(() => PlayerPrefs.SetInt("league", 1));
        for (int i = 0; i < 300 && !Progress.Instance.downgradeTip.activeInHierarchy; i++)
        {
            EngineHost.Run(1);
        }
        Assert.True(Progress.Instance.downgradeTip.activeInHierarchy);
        Assert.Equal(Progress.Instance.downButton.transform.position, Progress.Instance.downgradeTip.transform.position);

        TestKit.Type("tap Canvas/Progress/suggestPop/downgradeTip");
        Assert.Equal(0, PlayerPrefs.GetInt("league"));
        Assert.Equal(1, PlayerPrefs.GetInt("DowngradeGuide"));
        Assert.False(Progress.Instance.downgradeTip.activeSelf);
    }
}
