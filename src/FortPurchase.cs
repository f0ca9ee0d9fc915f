/*
 * Handles the three ways of buying a fort from a shop row whose 1-based level is FortLevel: gold,
 * stars or a rewarded ad. Each path first checks that the platform has a free slot, and if it is
 * full shows the full tip and guides instead. A gold purchase raises a saved per-level buy
 * counter, charges the current price, recomputes the next price and saves the platform. Once ten
 * purchases in a set level window have been counted, the next one opens a level-up popup, and its
 * ad callbacks finish the purchase. Ad rewards arrive through either TTADManager's RewardFinish
 * event or AdMob's rewarded-video events.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class FortPurchase : MonoBehaviour
{
    /// <summary>
    /// 1-based; FortLevel - 1 indexes the price arrays and forts.
    /// </summary>
    [HideInInspector]
    public int FortLevel;
    
    public void OnPurchaseBtn()
    {
        // Rejects taps while ShopManager's buycd is false, then starts BuyCD on ShopManager
        // itself.
        if(!ShopManager.Instance.buycd)
        {
            return;
        }
        ShopManager.Instance.StartCoroutine(ShopManager.Instance.BuyCD());

        if (!Plantform3D.Instance.CheckFullFort())
        {
            int tForLv = PlayerPrefs.GetInt("FortLevelUp", 0);
            int bestForLv = PlayerPrefs.GetInt("maxFortLv", 1);
            // Levels strictly between bestForLv - 10 and bestForLv - 5 count toward the popup. For
            // example, with best level 20, levels 11 to 14 qualify. Once the counter reaches 10,
            // the next tap in that range opens the popup instead of buying.
            if(tForLv >= 10 && FortLevel < bestForLv - 5 && FortLevel > bestForLv - 10 && FortLevel > 0)
            {
                FortLevelUp.Instance.OpenPop(FortLevel);
                // Whichever popup callback fires finishes the purchase: AdFinish runs GenerateFort
                // and AdBack runs GenerateFortNormal. The counter resets so counting starts over.
                FortLevelUp.Instance.AdFinish += GenerateFort;
                FortLevelUp.Instance.AdBack += GenerateFortNormal;
                PlayerPrefs.SetInt("FortLevelUp", 0);
                return;
            }

            FortGenerate3D.Instance.GenerateFort(FortManager3D.Instance.forts[FortLevel - 1].gameObject);

            // buyTimes is read before the increment, so t + 1 below is the new purchase count.
            int t = PlayerPrefs.GetInt("buyTimes" + (FortLevel - 1), 0);
            PlayerPrefs.SetInt("buyTimes" + (FortLevel - 1), t + 1);

            // The charge uses the price shown before this purchase; the next price is computed
            // afterwards.
            Gold.Instance.UseGold(ShopManager.Instance.fortCurPrice[FortLevel - 1]);
            float price;
            // downLevel is stored 1-based and defaults to 1, so an unset value picks
            // downAddition[0].
            float add = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];

            if (FortLevel == 1)
            {
                // Level 1 grows 7% per purchase and other levels 17.5%. For example, initial price
                // 100, t = 2 and add 1 give 100 * 1.07^3 ≈ 122.5 for level 1 and 100 * 1.175^3 ≈
                // 162.2 for other levels.
                price = ShopManager.Instance.fortInitPrice[0] * Mathf.Pow(1.07f, t + 1) * add;
            }
            else
            {
                price = ShopManager.Instance.fortInitPrice[FortLevel - 1] * Mathf.Pow(1.175f, t + 1) * add;
            }

            ShopManager.Instance.fortCurPrice[FortLevel - 1] = price;
            // The price label is found by the child path button/price under this row.
            transform.Find("button").Find("price").GetComponent<Text>().text = Conversion.StringUnit(price);


            ShopManager.Instance.CheckBtn();
            Plantform3D.Instance.SaveFort();

            // Counts this purchase toward the popup only when the level falls in the same window
            // as above.
            if(FortLevel < bestForLv - 5 && FortLevel > bestForLv - 10 && FortLevel > 0)
            {
                PlayerPrefs.SetInt("FortLevelUp", tForLv + 1);
            }
        }
        else
        {
            TipPop.Instance.ShowFull();
            Plantform3D.Instance.GenerateFullAlarm();
            Plantform3D.Instance.CheckTrashGuide();
            Plantform3D.Instance.CheckAutoGuide();
        }
    }

    /// <summary>
    /// Reached through AdFinish. It places forts[FortLevel + 1], but records the buy, charges and
    /// reprices this row's own level.
    /// </summary>
    private void GenerateFort()
    {
        FortGenerate3D.Instance.GenerateFort(FortManager3D.Instance.forts[FortLevel + 1].gameObject);

        int t = PlayerPrefs.GetInt("buyTimes" + (FortLevel - 1), 0);
        PlayerPrefs.SetInt("buyTimes" + (FortLevel - 1), t + 1);

        Gold.Instance.UseGold(ShopManager.Instance.fortCurPrice[FortLevel - 1]);
        float price;
        float add = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];

        if (FortLevel == 1)
        {
            price = ShopManager.Instance.fortInitPrice[0] * Mathf.Pow(1.07f, t + 1) * add;
        }
        else
        {
            price = ShopManager.Instance.fortInitPrice[FortLevel - 1] * Mathf.Pow(1.175f, t + 1) * add;
        }

        ShopManager.Instance.fortCurPrice[FortLevel - 1] = price;
        transform.Find("button").Find("price").GetComponent<Text>().text = Conversion.StringUnit(price);


        ShopManager.Instance.CheckBtn();
        Plantform3D.Instance.SaveFort();
    }

    /// <summary>
    /// Reached through AdBack; it repeats the ordinary gold purchase for this row's own level.
    /// </summary>
    private void GenerateFortNormal()
    {
        FortGenerate3D.Instance.GenerateFort(FortManager3D.Instance.forts[FortLevel - 1].gameObject);

        int t = PlayerPrefs.GetInt("buyTimes" + (FortLevel - 1), 0);
        PlayerPrefs.SetInt("buyTimes" + (FortLevel - 1), t + 1);

        Gold.Instance.UseGold(ShopManager.Instance.fortCurPrice[FortLevel - 1]);
        float price;
        float add = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];

        if (FortLevel == 1)
        {
            price = ShopManager.Instance.fortInitPrice[0] * Mathf.Pow(1.07f, t + 1) * add;
        }
        else
        {
            price = ShopManager.Instance.fortInitPrice[FortLevel - 1] * Mathf.Pow(1.175f, t + 1) * add;
        }

        ShopManager.Instance.fortCurPrice[FortLevel - 1] = price;
        transform.Find("button").Find("price").GetComponent<Text>().text = Conversion.StringUnit(price);


        ShopManager.Instance.CheckBtn();
        Plantform3D.Instance.SaveFort();
    }

    /// <summary>
    /// Spends stars through Diamond at fortStarPrice for this level and reports the spend to
    /// TTADManager and AdjustManager. The gold price and buy counter stay unchanged.
    /// </summary>
    public void OnStarBtn()
    {
        if (!Plantform3D.Instance.CheckFullFort())
        {
            if (PlayerPrefs.GetInt("star", 0) >= ShopManager.Instance.fortStarPrice[FortLevel - 1]) {
                FortGenerate3D.Instance.GenerateFort(FortManager3D.Instance.forts[FortLevel - 1].gameObject);
                Diamond.Instance.UseDiamond(ShopManager.Instance.fortStarPrice[FortLevel - 1]);
                TTADManager.Instance.Consume_Star ("FortShop", ShopManager.Instance.fortStarPrice [FortLevel - 1]);
                AdjustManager.Instance.AdJustEvent_UseStar ("FortShop", ShopManager.Instance.fortStarPrice [FortLevel - 1]);
                ShopManager.Instance.CheckBtn ();
                Plantform3D.Instance.SaveFort();
            }
            else
            {
                TipPop.GenerateStarTip (1);
            }
        }
        else
        {
            TipPop.Instance.ShowFull();
            Plantform3D.Instance.CheckTrashGuide();
            Plantform3D.Instance.CheckAutoGuide();
        }
    }

    public void OnFreeBtn()
    {
        if (!Plantform3D.Instance.CheckFullFort())
        {
            if (TTADManager.Instance.couldShow)
            {
                // The game is paused during the ad; the reward handler sets timeScale back to 1.
                Time.timeScale = 0f;

                TTADManager.Instance.Ad_Show_Event("Shop_Free_Fort");
                TTADManager.Instance.Ad_Button_Click("Shop_Free_Fort");

                TTADManager.Instance.AutoShowReward();
                TTADManager.Instance.CheckRewardEvent();
                // A new anonymous handler is added on each tap. It grants the fort, closes the
                // shop and zeroes the free-buy keys before calling FreeBuyTime.
                TTADManager.Instance.RewardFinish += delegate() {
                    TTADManager.Instance.Ad_View("Shop_Free_Fort");

                    FortGenerate3D.Instance.GenerateFort(FortManager3D.Instance.forts[FortLevel - 1].gameObject);

                    ShopManager.Instance.CheckBtn();
                    Plantform3D.Instance.SaveFort();

                    ShootShop3D.Instance.OnShopBackBtn();

                    PlayerPrefs.SetInt("FreeBuy", 0);

                    PlayerPrefs.SetInt("FreeBuyRandom", 0);
                    PlayerPrefs.SetInt("FreeBuyRandomIndex", 0);
                    ShopManager.Instance.FreeBuyTime();

                    Time.timeScale = 1f;
                };
            }
            else
            {
                AdjustManager.Instance.AdJustEvent_AdClick("Shop_Free_Fort");

                if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
                {
                    Time.timeScale = 0f;

                    AdMobManager.Instance.rewardBasedVideo.Show();
                    AdjustManager.Instance.AdJustEvent_AdShow("Shop_Free_Fort");

                    // Cleared before the video is shown, so only a reward from this viewing grants
                    // the fort.
                    adreward = false;

                    AdMobManager.Instance.rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
                    AdMobManager.Instance.rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed;
                }
                else
                {
                    TipPop.GenerateStarTip (2);
                }
            }
        }
        else
        {
            TipPop.Instance.ShowFull();
            Plantform3D.Instance.CheckTrashGuide();
            Plantform3D.Instance.CheckAutoGuide();
        }
    }

    /// <summary>
    /// Set by OnAdRewarded and read one frame after OnAdClosed.
    /// </summary>
    private bool adreward;

    private void RewardBasedVideo_OnAdRewarded(object sender, Reward e)
    {
        adreward = true;
    }

    private void RewardBasedVideo_OnAdClosed(object sender, System.EventArgs e)
    {
        StartCoroutine(DelayAdClose());
    }

    private IEnumerator DelayAdClose()
    {
        // The one-frame wait lets OnAdRewarded run before adreward is read.
        yield return null;
        if (adreward)
        {
            FortGenerate3D.Instance.GenerateFort(FortManager3D.Instance.forts[FortLevel - 1].gameObject);

            ShopManager.Instance.CheckBtn();
            Plantform3D.Instance.SaveFort();

            ShootShop3D.Instance.OnShopBackBtn();

            PlayerPrefs.SetInt("FreeBuy", 0);

            PlayerPrefs.SetInt("FreeBuyRandom", 0);
            PlayerPrefs.SetInt("FreeBuyRandomIndex", 0);
            ShopManager.Instance.FreeBuyTime();
        }
        // The game paused for the video resumes whether or not it was watched.
        Time.timeScale = 1f;

        // Both handlers are removed on every close, so the next show starts with a single
        // subscription; a new video is then requested.
        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        AdMobManager.Instance.RequestRewardBasedVideo();
    }
}
