using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

// Jobs 7-13: offline earnings, check-in, star gift, turntable, UFO, crates, piggy bank.
public class RewardsTests
{
    const string Gift = "Canvas/Diamond/starGiftBG/StarGift/";
    const string Wheel = "Canvas/TurnTable/turntableGO/";

    // A player with level-3 forts unlocked and no fort placed (so no star brick pays meanwhile).
    static void Boot(Action prefs = null)
    {
        TestKit.Boot(() =>
        {
            PlayerPrefs.SetInt("maxFortLv", 3);
            prefs?.Invoke();
        });
        EngineHost.Run(1);
    }

    static int Stars => PlayerPrefs.GetInt("star", 0);
    static float Gold => float.Parse(PlayerPrefs.GetString("Gold", "1000"));
    static int Crates => PackageManager.Instance.transform.Cast<Transform>().Count(t => t.name == "FortPackage(Clone)");
    static bool Tip => TestKit.Type("screen Canvas").Contains("Tip(Clone)");

    // Lets the game run until done (network answers come in real time), at most 10 s.
    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 100 && !done(); i++)
        {
            EngineHost.Run(0.1f);
            Thread.Sleep(100);
        }
    }

    // The next Random.Range(min, max) the game draws gives value.
    static void NextRoll(int min, int max, int value)
    {
        int seed = 0;
        for (Random.InitState(seed); Random.Range(min, max) != value; Random.InitState(++seed))
        {
        }
        Random.InitState(seed);
    }

    // Job 7: ten minutes away: the popup shows the earnings; stars short gives the tip, the free
    // claim pays the amount shown.
    [Fact]
    public void OfflineEarningsShowAfterTenMinutesAndPayOnClaim()
    {
        Boot(() => PlayerPrefs.SetString("offlineTime", DateTime.Now.AddMinutes(-10).ToBinary().ToString()));
        OfflineReward offline = OfflineReward.Instance;
        Assert.True(offline.offlineGO.activeSelf);
        float shown = float.Parse(offline.offlineGold.text.Replace(",", ""));
        Assert.True(shown > 0);

        TestKit.Type("tap Canvas/OfflineReward/offlineGO/starBtn");
        Assert.True(Tip);
        Assert.True(offline.offlineGO.activeSelf);
        TestKit.Type("tap Canvas/OfflineReward/offlineGO/freeBtn", "wait 2");
        Assert.False(offline.offlineGO.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Gold >= 1000 + shown);
    }

    // Job 8: an open day: the check-in pauses the game, the ad doubles the day's stars (day 3: 10).
    [Fact]
    public void CheckInPaysTheDaysStarsDoubledByAd()
    {
        Boot(() => { PlayerPrefs.SetInt("NewDay", 1); PlayerPrefs.SetInt("CheckInDay", 2); });
        TestKit.Type("tap Canvas/CheckIn/checkInBtn", "wait 0.5");
        Assert.True(CheckIn.Instance.checkInPop.activeSelf);
        Assert.Equal(0, Time.timeScale);

        TestKit.Type("tap Canvas/CheckIn/checkInPop/adBtn", "wait 1", "tap Canvas/CheckIn/checkInPop/closeBtn", "wait 1");
        Assert.Equal(20, Stars);
        Assert.Equal(3, PlayerPrefs.GetInt("CheckInDay"));
        Assert.Equal(0, PlayerPrefs.GetInt("NewDay"));
        Assert.False(CheckIn.Instance.checkInPop.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    // Rule: the network time of a new day renews the daily counters and reopens the check-in; the
    // wheel opened after it shows the renewed upgrade price.
    [Fact]
    public void NewDayByNetworkTimeResetsTheDailyCounters()
    {
        TestKit.StartTimeServer();
        Boot(() =>
        {
            PlayerPrefs.SetInt("DayOfYear", 0);
            PlayerPrefs.SetInt("giftLevel", 4);
            PlayerPrefs.SetInt("adViewNumber", 3);
            PlayerPrefs.SetInt("FreeTurnTable", 0);
            PlayerPrefs.SetInt("TurntablePrice", 20);
            PlayerPrefs.SetFloat("UpgradeTurn", 2.5f);
            PlayerPrefs.SetInt("RemainChallenge", 0);
        });
        Until(() => CheckIn.Instance.checkInPop.activeSelf);

        Assert.True(CheckIn.Instance.checkInPop.activeSelf);
        Assert.Equal(DateTime.Now.AddHours(-4).DayOfYear, PlayerPrefs.GetInt("DayOfYear"));
        Assert.Equal(1, PlayerPrefs.GetInt("NewDay"));
        Assert.Equal(1, PlayerPrefs.GetInt("giftLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("adViewNumber"));
        Assert.Equal(3, PlayerPrefs.GetInt("FreeTurnTable"));
        Assert.Equal(5, PlayerPrefs.GetInt("TurntablePrice"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("UpgradeTurn"));
        Assert.Equal(3, PlayerPrefs.GetInt("RemainChallenge"));

        TestKit.Type("tap Canvas/CheckIn/checkInPop/closeBtn", "tap Canvas/TurnTable/turntableBtn", "wait 0.5", "tap " + Wheel + "upgradeBtn");
        Assert.Equal("5", TurnTable.Instance.starText.text);
        Assert.True(TurnTable.Instance.starBtn.interactable);
    }

    // Job 9: the star counter's gift: a watched ad pays the tier's stars; closed again.
    [Fact]
    public void StarGiftOpensAndPaysPerAd()
    {
        Boot();
        StarGift gift = Diamond.Instance.starGift.GetComponent<StarGift>();
        TestKit.Type("tap Canvas/Diamond/starGiftBtn", "wait 0.5");
        Assert.Equal("+5", gift.rewardText.text);
        TestKit.Type("tap " + Gift + "adBtn", "wait 1");
        Assert.Equal(5, Stars);
        Assert.Equal("1/2", gift.persent.text);

        TestKit.Type("tap " + Gift + "closeBtn", "wait 0.5");
        Assert.False(Diamond.Instance.starGiftBG.gameObject.activeSelf);
    }

    // Rule: on each ad path a watched video pays once (+5, +5, then the +7 tier), also when the
    // button is pressed again.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EachWatchedVideoPaysTheStarGiftOnce(bool googlePlay)
    {
        Boot();
        InstanceCreator.Instance.GooglePlay = googlePlay;
        TestKit.Type("tap Canvas/Diamond/starGiftBtn", "wait 0.5", "tap " + Gift + "adBtn", "wait 1", "tap " + Gift + "adBtn", "wait 1");
        Assert.Equal(10, Stars);

        // Two presses at once: AdMob has no second video ready (the tip); on the TT path the
        // second press takes the AdMob video, a second watched video.
        TestKit.Type("tap " + Gift + "adBtn", "tap " + Gift + "adBtn");
        Assert.Equal(googlePlay, Tip);
        TestKit.Type("wait 1");
        Assert.Equal(googlePlay ? 17 : 24, Stars);
    }

    // Job 10: the star upgrade raises the multiplier (too few stars: the tip); an ad spin lights
    // a prize and uses one of the day's spins.
    [Fact]
    public void TurntableUpgradesWithStarsAndSpinsByAd()
    {
        Boot(() => PlayerPrefs.SetInt("star", 7));
        TestKit.Type("tap Canvas/TurnTable/turntableBtn", "wait 0.5", "tap " + Wheel + "upgradeBtn", "tap " + Wheel + "upgradePop/starBtn", "wait 0.5");
        Assert.Equal(2, Stars);
        Assert.Equal("1.5", TurnTable.Instance.turntableLv.text);
        TestKit.Type("tap " + Wheel + "upgradeBtn", "tap " + Wheel + "upgradePop/starBtn");
        Assert.True(Tip);
        Assert.Equal(10, PlayerPrefs.GetInt("TurntablePrice"));

        TestKit.Type("tap " + Wheel + "upgradePop/backBtn", "tap " + Wheel + "adBtn", "wait 4");
        Assert.Equal(2, PlayerPrefs.GetInt("FreeTurnTable"));
        Assert.Single(TurnTable.Instance.bounds, b => b.activeSelf);
        TestKit.Type("tap " + Wheel + "backBtn", "wait 1");
        Assert.False(TurnTable.Instance.turntableGO.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    // Rule: each sector of the wheel pays its own prize (the roll 0-99 picks the sector).
    [Fact]
    public void EachTurntableSectorPaysItsPrize()
    {
        Boot();
        float gold = Gold;
        Action<int> spin = roll =>
        {
            TestKit.Type("tap Canvas/TurnTable/turntableBtn", "wait 0.5");
            // the guide's free spin (once in the game), offered again for each sector
            TurnTable.Instance.freeBtn.SetActive(true);
            TurnTable.Instance.freeBtn.GetComponent<Button>().interactable = true;
            NextRoll(0, 100, roll);
            TestKit.Type("tap " + Wheel + "freeBtn", "wait 5");
            Assert.False(TurnTable.Instance.turntableGO.activeSelf);
        };
        spin(0);
        float day = Gold - gold;
        spin(3);
        float fourHours = Gold - gold - day;
        Assert.True(fourHours > 1000 && day > 5 * fourHours);
        spin(1);
        Assert.Equal(20, Stars);
        spin(5);
        Assert.Equal(4, Crates);
        spin(40);
        Assert.Equal(5, FlyDiamond.Instance.addtion);
        spin(70);
        Assert.InRange(Timer.Instance.moneyTimeInt, 290, 300);
    }

    // Job 11: the UFO's popup: 5x earnings for stars; then a fort package by ad and, while its
    // crates still drop, another for stars: both packages drop their four.
    [Fact]
    public void UfoPopupGivesFiveTimesEarningsOrCrates()
    {
        Boot(() => PlayerPrefs.SetInt("star", 10));
        NextRoll(1, 3, 2);
        TestKit.Type("tap Eventt", "wait 0.5");
        Assert.Equal(0, Time.timeScale);
        TestKit.Type("tap Canvas/EventPop/earnings/starbtn_earnings", "wait 0.5");
        Assert.Equal(5, FlyDiamond.Instance.addtion);
        Assert.Equal(7, Stars);
        Assert.False(Eventt.Instance.eventPop.activeSelf);

        NextRoll(1, 3, 1);
        TestKit.Type("tap Eventt", "wait 0.5", "tap Canvas/EventPop/package/adbtn_package", "wait 0.2");
        NextRoll(1, 3, 1);
        TestKit.Type("tap Eventt", "tap Canvas/EventPop/package/starbtn_package", "wait 3");
        Assert.Equal(8, Crates);
        Assert.Equal(4, Stars);
        Assert.Equal(1, Time.timeScale);
    }

    // Job 12: a crate drops every 20 s and opens into a fort; the sixth is the big crate, whose
    // popup gives four more by ad.
    [Fact]
    public void CratesDropOpenIntoFortsAndTheBigOneGivesFourMore()
    {
        Boot();
        TestKit.Type("wait 20");
        FortPackage crate = PackageManager.Instance.GetComponentInChildren<FortPackage>();
        TestKit.Type("tap PackageManager/FortPackage(Clone)", "wait 0.5");
        Assert.Equal(1, Plantform3D.Instance.plantforms_go[crate.index].Find("RealTank").GetComponent<ShootBall3D>().fortLv);

        for (int i = 0; i < 5; i++)
        {
            PackageManager.Instance.SendMessage("AutoGenerate");
        }
        TestKit.Type("wait 1", "tap PackageManager/FortPackage_big(Clone)", "wait 0.5", "tap Canvas/popMask/bigPop/adBtn", "wait 3");
        Assert.False(PackageManager.Instance.popMask.activeSelf);
        Assert.Equal(8, Crates);
    }

    // A buy while a crate waits saves its slot as empty: the crate's fort is saved when it opens.
    [Fact]
    public void CrateFortIsSavedWhenItOpens()
    {
        Boot();
        TestKit.Type("wait 20");
        FortPackage crate = PackageManager.Instance.GetComponentInChildren<FortPackage>();
        TestKit.Type("tap ShootShop3D/buy", "wait 9");
        Assert.Equal(1, PlayerPrefs.GetInt("plantform" + crate.index));
    }

    // Job 13: the piggy bank's gold is paid out by an ad (AdMob path) and the bank empties.
    [Fact]
    public void PiggyBankPaysItsGoldByAd()
    {
        Boot(() => PlayerPrefs.SetString("PiggyGold", "400"));
        InstanceCreator.Instance.GooglePlay = true;
        Assert.Equal(400, PiggyGold.Instance.goldSlider.value);
        TestKit.Type("tap Canvas/PiggyGold/piggyBtn", "wait 0.5", "tap Canvas/PiggyGold/piggyPop/claimBtn", "wait 2");
        Assert.True(Gold >= 1400);
        Assert.Equal("0", PlayerPrefs.GetString("PiggyGold"));
        Assert.False(PiggyGold.Instance.piggyPop.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }
}
