/*
 * Drives the game's shop features through typed commands and checks the results in saved prefs,
 * fort levels and printed screen text. Each test calls Boot, which starts the scene on a fresh
 * prefs file seeded with integer prefs. Gold is stored as a string pref, so a test that needs a
 * set amount writes it after Boot. Commands are then typed in order, with waits between steps, and
 * the prefs and singletons are read back.
 */
using UnityEngine;
using Xunit;

// Jobs 2, 4, 5, 6, 14 and 22: the buy button, the fort shop, speed-up, auto-merge, the new top
// level popup and the star shop; then the rules they rest on.
public class ShopsTests
{
    /// <summary>
    /// The row buttons are reached as Rows + "Lv&lt;n&gt;/...", so for example the row of level 3
    /// is at fortParent/Lv3.
    /// </summary>
    const string Rows = "Canvas/Shop/fortView/fortParent/";
    const string Cards = "Canvas/Shop/otherView/vipParent/";
    const string SpeedUp = "Canvas/SpeedUpPop/speedUpPop/";
    const string AutoMerge = "Canvas/AutoMergePop/autoMergePop/";

    /// <summary>
    /// Gold is parsed from a string pref. On a fresh prefs file nothing has been spent, so it reads
    /// 1000 from the default, as the full-slots check below expects.
    /// </summary>
    static float Gold => float.Parse(PlayerPrefs.GetString("Gold", "1000"));
    static int Stars => PlayerPrefs.GetInt("star", 0);

    /// <summary>
    /// An empty slot reads as level 0. Otherwise this is the fortLv of the first ShootBall3D under
    /// that slot's fort.
    /// </summary>
    static int Level(int slot)
    {
        Transform fort = Plantform3D.Instance.plantforms_go[slot];
        return fort == null ? 0 : fort.GetComponentInChildren<ShootBall3D>().fortLv;
    }

    /// <summary>
    /// The tuples only carry ints, so string prefs such as Gold must be set by the caller
    /// afterwards.
    /// </summary>
    static void Boot(params (string key, int value)[] prefs)
    {
        TestKit.Boot(() =>
        {
            foreach ((string key, int value) in prefs)
            {
                PlayerPrefs.SetInt(key, value);
            }
        });
        // Steps the booted scene once before any command is typed.
        EngineHost.Run(1);
    }

    [Fact]
    public void BuyButtonBuysIntoFreeSlotsUntilGoldOrRoomRunsOut()
    {
        Boot();
        PlayerPrefs.SetString("Gold", "300");
        // With 300 gold, the first buy costs 100 and the second 107 (7 % more), leaving 93. The
        // third buy, priced about 114, cannot be paid, so it shows the money tip and fills
        // nothing.
        string tip = TestKit.Type("tap ShootShop3D/buy", "wait 0.5", "tap ShootShop3D/buy", "wait 0.5", "tap ShootShop3D/buy", "screen Canvas");

        Assert.Equal(1, Level(0));
        Assert.Equal(1, Level(1));
        Assert.Equal(0, Level(2));
        Assert.Equal(93, Gold);
        Assert.Equal(1, PlayerPrefs.GetInt("plantform1", 0));
        Assert.Contains("Tip(Clone)/Text: Not enough money", tip);

        // Booting again starts a new prefs file with all ten slots filled, so the buy shows the
        // full alarm and charges nothing.
        Boot(("plantform0", 1), ("plantform1", 1), ("plantform2", 1), ("plantform3", 1), ("plantform4", 1),
            ("plantform5", 1), ("plantform6", 1), ("plantform7", 1), ("plantform8", 1), ("plantform9", 1));
        TestKit.Type("tap ShootShop3D/buy");
        Assert.NotNull(Plantform3D.Instance.transform.Find("FullAlarm(Clone)"));
        Assert.Equal(1000, Gold);
    }

    // The tenth counted buy's offer: by ad the fort two levels up, closed the normal one; either
    // is counted under its own level and saved; the button goes on with its own level's price.
    [Theory]
    [InlineData("adBtn", 4, "buyTimes3", "$1,500")]
    [InlineData("closeBtn", 2, "buyTimes1", "$1,763")]
    public void LevelUpOfferGivesTwoLevelsUpByAdOrTheNormalFort(string button, int level, string counted, string price)
    {
        Boot(("maxFortLv", 8), ("FortLevelUp", 10));
        PlayerPrefs.SetString("Gold", "50000");
        // FortLevelUp at 10 makes this first buy open the offer popup. The test then checks that
        // the counter is reset to 0 and that time runs again.
        TestKit.Type("tap ShootShop3D/buy", "tap Canvas/FortLevelUp/fortLevelUpPop/" + button, "wait 0.2");

        Assert.Equal(level, Level(0));
        Assert.Equal(level, PlayerPrefs.GetInt("plantform0", 0));
        Assert.Equal(1, PlayerPrefs.GetInt(counted, 0));
        Assert.Equal(0, PlayerPrefs.GetInt("FortLevelUp", -1));
        Assert.Equal(1, Time.timeScale);
        // The button sells level-2 forts here. After the ad, buyTimes1 is still 0, so the price
        // stays 1500. After closing, buyTimes1 is 1, so it is 1500·1.175 = 1762.5, shown as
        // $1,763.
        Assert.Equal(price, ShootShop3D.Instance.transform.Find("buy/price").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void FortShopSellsForGoldStarsAndAd()
    {
        // Level 2 is the random free row, between the gold rows of levels 1 and 3.
        Boot(("maxFortLv", 8), ("star", 10), ("FreeBuyRandom", 1), ("FreeBuyRandomIndex", 6));
        PlayerPrefs.SetString("Gold", "2000");
        // Bought forts fill slots 0, 1 and 2 in tap order. The two star rows cost 7 stars
        // together, leaving 3 of the 10.
        string rows = TestKit.Type("tap ShootShop3D/ShootShopShop_Button", "wait 0.5", "tap " + Rows + "Lv1/button", "wait 0.5",
            "tap " + Rows + "Lv5/StarBtn", "tap " + Rows + "Lv6/StarBtn", "screen Canvas/Shop", "screen Canvas/commonStar");

        Assert.Equal(1900, Gold);
        Assert.Equal(3, Stars);
        Assert.Equal(new[] { 1, 5, 6 }, new[] { Level(0), Level(1), Level(2) });
        // The Lv3 row costs 1500·3.1 = 4650, more than the 1900 gold left, so its button is off.
        Assert.Contains("Lv3/button [button] (off)", rows);
        Assert.Contains("Lv1/button/price: 107", rows);
        Assert.Contains("commonStar/star: 3", rows);

        // The ad row places a level-2 fort into the next free slot (3), closes the shop and clears
        // FreeBuyRandom.
        TestKit.Type("tap " + Rows + "Lv2/AdBtn", "wait 0.2");
        Assert.Equal(2, Level(3));
        Assert.False(ShootShop3D.Instance.shop.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("FreeBuyRandom", 1));

        PlayerPrefs.SetString("Gold", "50000");
        // The atk1 card costs 46000 here, leaving 4000 of the 50000 gold, and raises upLevel from
        // 1 to 2.
        TestKit.Type("tap ShootShop3D/ShootShopShop_Button", "tap Canvas/Shop/otherBtnBg", "tap " + Cards + "atk1/button", "tap Canvas/Shop/backBtn");
        Assert.Equal(2, PlayerPrefs.GetInt("upLevel", 1));
        Assert.Equal(4000, Gold);
    }

    // A row reached since the shop was last open shows its rate and attack bars.
    [Fact]
    public void ReachedRowShowsItsBars()
    {
        Boot(("maxFortLv", 8));
        TestKit.Type("tap ShootShop3D/ShootShopShop_Button", "tap Canvas/Shop/backBtn");
        // The shop is opened once before the new top level is set, so Lv9 counts as reached since
        // the last opening.
        PlayerPrefs.SetInt("maxFortLv", 9);
        TestKit.Type("tap ShootShop3D/ShootShopShop_Button");

        Assert.True(Commands.Find(Rows + "Lv9/rate/Fill Area").activeSelf);
        Assert.True(Commands.Find(Rows + "Lv9/atk/Fill Area").activeSelf);
    }

    // The random ad row is offered 30 s after the start and 30 s after each ad-row buy, while the
    // shop is closed.
    [Fact]
    public void RandomAdRowComesBackEveryThirtySeconds()
    {
        Boot(("maxFortLv", 8), ("FreeBuyRandomIndex", 6));
        TestKit.Type("wait 30");
        Assert.Equal(1, PlayerPrefs.GetInt("FreeBuyRandom", 0));

        TestKit.Type("tap ShootShop3D/ShootShopShop_Button", "wait 0.5", "tap " + Rows + "Lv2/AdBtn", "wait 0.2");
        Assert.Equal(0, PlayerPrefs.GetInt("FreeBuyRandom", 1));
        // The half second on top of 30 leaves room past the 30 s counted from the ad-row buy.
        TestKit.Type("wait 30.5");
        Assert.Equal(1, PlayerPrefs.GetInt("FreeBuyRandom", 0));
    }

    [Fact]
    public void SpeedUpDoublesTheFireRateForItsTime()
    {
        // With the best fort at level 3, the star price is 3, so one star buy uses every star.
        Boot(("maxFortLv", 3), ("star", 3));
        TestKit.Type("tap ShootShop3D/SpeedUp_3DBtn", "tap " + SpeedUp + "starbtn", "tap " + SpeedUp + "_back", "wait 1");

        // A speed of 0.5 against the normal 1 doubles the fire rate. The timer reads a little
        // under 300 because one second has been waited.
        Assert.Equal(0.5f, ShootShop3D.Instance.speed);
        Assert.InRange(Timer.Instance.moneyTimeInt, 295, 299);
        Assert.Equal(0, Stars);
        Assert.Equal(1, Time.timeScale);

        // Running past the 300 s lets the speed-up end, putting speed back to 1 and clearing the
        // flag.
        EngineHost.Run(300);
        Assert.Equal(1f, ShootShop3D.Instance.speed);
        Assert.False(ShootShop3D.Instance.speedUp);
    }

    [Fact]
    public void AutoMergeMergesIdlePairsWhileItRuns()
    {
        // Two level-2 forts merge to a level 3, which then merges with slot 2's level 3. This
        // leaves one level-4 fort in slot 0 and empties slots 1 and 2.
        Boot(("maxFortLv", 5), ("star", 6), ("plantform0", 2), ("plantform1", 2), ("plantform2", 3));
        TestKit.Type("tap ShootShop3D/Automerge_3DBtn", "tap " + AutoMerge + "starBtn", "tap " + AutoMerge + "closeBtn", "wait 3");

        Assert.Equal(4, Level(0));
        Assert.Equal(0, Level(1) + Level(2));
        Assert.Equal(4, PlayerPrefs.GetInt("plantform0", 0));
        Assert.Equal(0, Stars);
        Assert.InRange(AutoMergePop.Instance.remainTime, 590, 598);
    }

    [Fact]
    public void NewTopLevelPopupPaysStarsAndLeadsToTheNextGuide()
    {
        Boot(("maxFortLv", 5), ("plantform0", 5), ("plantform1", 5));
        // Merging two level-5 forts when the best is level 5 makes a new top level, which opens
        // MergePop and pauses time.
        TestKit.Type("drag Plantform3D/Plantform0/Fort5(Clone) Plantform3D/Plantform1/Fort5(Clone)", "wait 0.5");
        Assert.NotNull(GameObject.Find("MergePop(Clone)"));
        Assert.Equal(0, Time.timeScale);

        TestKit.Type("tap Canvas/MergePop(Clone)/adBtn", "wait 0.2");
        Assert.Null(GameObject.Find("MergePop(Clone)"));
        Assert.Equal(6, Stars);
        Assert.True(GuideManager.Instance.battleGuiding);
        Assert.Equal(1, PlayerPrefs.GetInt("GameReview", 0));
    }

    [Fact]
    public void StarShopSlidesInAndPausesTheGame()
    {
        Boot();
        TestKit.Type("tap ShootShop3D/ShootShopShop_Button", "tap Canvas/StarGetNew", "wait 0.5");
        Transform starShop = GameObject.Find("StarShop").transform;
        // At y 0 the star shop is open. Closing it slides it back to y 2436.
        Assert.Equal(0, starShop.localPosition.y);
        Assert.Equal(0, starShop.localPosition.x);
        Assert.Equal(0, Time.timeScale);
        Assert.False(ShootShop3D.Instance.shop.activeSelf);

        TestKit.Type("tap Canvas/StarShop/backBtn", "wait 0.5", "tap Canvas/StarShopBtn", "wait 0.5", "tap Canvas/StarShop/backBtn", "wait 0.5");
        Assert.Equal(2436, starShop.localPosition.y);
        Assert.Equal(1, Time.timeScale);
    }

    // Main button: 100 growing 7 % a buy; shop rows of level 2 and up: 1500·3.1^(n-2) growing
    // 17.5 %; the discount card takes 5 % off both.
    [Fact]
    public void PricesGrowWithEachBuyAndTheDiscountCardLowersThem()
    {
        Boot(("maxFortLv", 8));
        PlayerPrefs.SetString("Gold", "1000000");
        TestKit.Type("tap ShootShop3D/buy", "wait 0.5", "tap ShootShop3D/buy", "wait 0.5",
            "tap ShootShop3D/ShootShopShop_Button", "tap " + Rows + "Lv3/button", "wait 0.5", "tap " + Rows + "Lv3/button", "wait 0.5");
        // With the best fort at level 8, the main button sells level-2 forts: 1500, then
        // 1500·1.175. Two Lv3 buys follow: 4650, then 4650·1.175.
        float spent = 1500 + 1500 * 1.175f + 4650 + 4650 * 1.175f;
        Assert.Equal(1000000 - spent, Gold, 2.0);
        // fortCurPrice[2] is the Lv3 row's next price after two buys: 4650·1.175² ≈ 6419.9.
        Assert.Equal(4650 * 1.175f * 1.175f, ShopManager.Instance.fortCurPrice[2], 0.5);

        TestKit.Type("tap Canvas/Shop/otherBtnBg", "tap " + Cards + "sale1/button", "tap Canvas/Shop/fortBtnBG");
        Assert.Equal(4650 * 1.175f * 1.175f * 0.95f, ShopManager.Instance.fortCurPrice[2], 0.5);
        string buy = TestKit.Type("tap Canvas/Shop/backBtn", "screen ShootShop3D/buy");
        // The expected text goes through the same Conversion.StringUnit, so only the price value
        // is compared and not the formatting.
        Assert.Contains("price: $" + Conversion.StringUnit(1500 * 1.175f * 1.175f * 0.95f), buy);
    }

    // Three stars for every five levels of the best fort, the same on every star button.
    [Theory]
    [InlineData(4, 3)]
    [InlineData(5, 6)]
    [InlineData(10, 9)]
    public void StarPriceGrowsWithTheBestFort(int maxLevel, int price)
    {
        // Starting with exactly one price in stars, the second tap cannot pay and shows the stars
        // tip. The timer therefore gains 300 s only once. For example, maxLevel 10 gives 3·(10/5 +
        // 1) = 9.
        Boot(("maxFortLv", maxLevel), ("star", price));
        string shown = TestKit.Type("tap ShootShop3D/SpeedUp_3DBtn", "screen " + SpeedUp + "starText", "tap " + SpeedUp + "starbtn",
            "tap " + SpeedUp + "starbtn", "screen Canvas");

        Assert.Contains("starText: " + price, shown);
        Assert.Equal(0, Stars);
        Assert.Contains("Tip(Clone)/Text: Not enough stars", shown);
        Assert.InRange(Timer.Instance.moneyTimeInt, 299, 300);
    }

    // Pressed again while the video plays: on AdMob a tip, on TT (whose video is then not
    // loaded) the AdMob video; a later press after the reward: one more video. Each watched video
    // pays 300 s once.
    [Theory]
    [InlineData(false, 3)]
    [InlineData(true, 2)]
    public void EachWatchedVideoPaysOnce(bool googlePlay, int videos)
    {
        Boot(("maxFortLv", 3));
        // The flag decides which ad path runs. With it set, the second press shows "No video
        // ready", and two videos pay, so the timer ends between 595 and 600.
        InstanceCreator.Instance.GooglePlay = googlePlay;
        string shown = TestKit.Type("tap ShootShop3D/SpeedUp_3DBtn", "tap " + SpeedUp + "adbtn", "tap " + SpeedUp + "adbtn", "screen Canvas",
            "wait 0.5", "tap " + SpeedUp + "adbtn", "wait 0.5");

        Assert.Equal(googlePlay, shown.Contains("No video ready"));
        Assert.InRange(Timer.Instance.moneyTimeInt, 300 * videos - 5, 300 * videos);
    }
}
