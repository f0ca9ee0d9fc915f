/*
 * A tiered gift paid for by watching ads, with progress kept in PlayerPrefs: "giftLevel" selects
 * the tier (tiers 1 to 3 grant 5, 7 and 10 stars, and 4 means finished) and "adViewNumber" counts
 * views within the tier. Each completed rewarded ad, from either ad path, calls OnBtn, which
 * grants the tier's stars and raises the count. When a tier's threshold of 2, 3 or 5 views is
 * reached, OnBtn resets the count and moves to the next tier. InitUI rebuilds the labels from the
 * stored values on start and on every enable.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using GoogleMobileAds.Api;


public class StarGift : MonoBehaviour {
   
    /// <summary>
    /// In-memory copy of the stored tier, reloaded by InitUI.
    /// </summary>
    int giftLevel = 1;
    public Text rewardText;
    public Text persent;
    public Button adBtn;
    public Transform generatePos;

    // Use this for initialization
    void Start () {
        InitUI();
    }

    void OnEnable()
    {
        CheckButton();
    }

    public void OnAdBtn()
    {
        // The TTADManager path grants through its RewardFinish delegate, and otherwise the AdMob
        // rewarded video is used.
        if (TTADManager.Instance.couldShow)
        {
            TTADManager.Instance.Ad_Show_Event("StarGift");
            TTADManager.Instance.Ad_Button_Click("StarGift");
            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();
            TTADManager.Instance.RewardFinish += delegate ()
            {
                TTADManager.Instance.Ad_View("StarGift");
                OnBtn();
            };
            
        }
        else
        {
            AdjustManager.Instance.AdJustEvent_AdClick("StarGift");
            if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
            {
                AdMobManager.Instance.rewardBasedVideo.Show();
                AdjustManager.Instance.AdJustEvent_AdShow("StarGift");
                // Cleared before subscribing so that only a reward earned during this showing
                // counts.
                adreward = false;
                AdMobManager.Instance.rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
                AdMobManager.Instance.rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed;
            }
            else
            {
                TipPop.GenerateStarTip(2);
            }
        }
    }


    bool adreward;
    void RewardBasedVideo_OnAdRewarded(object sender, Reward e)
    {
        adreward = true;
    }

    void RewardBasedVideo_OnAdClosed(object sender, EventArgs e)
    {
        // Stars are granted only if the rewarded callback fired before the close; handlers are
        // then removed and another video requested.
        if (adreward)
        {
            OnBtn();
        }
        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        AdMobManager.Instance.RequestRewardBasedVideo();
    }

    public void OnBtn()
    {
        // The new count adView + 1 decides the threshold; for example, tier 1 with a stored 1
        // becomes 2, which resets the count to 0, stores tier 2 and shows "0/3" and "+7".
        int adView = PlayerPrefs.GetInt("adViewNumber", 0);
        PlayerPrefs.SetInt("adViewNumber", adView + 1);
        if (giftLevel == 1)
        {
            FlyDiamond.Instance.IAP_Star(generatePos);
            Diamond.Instance.GetDiamond(5);
            TTADManager.Instance.Get_Coins(5, "StarGift");
            AdjustManager.Instance.AdJustEvent_GetStar(5, "StarGift");
            if (adView + 1 >= 2)
            {              
                PlayerPrefs.SetInt("adViewNumber", 0);
                giftLevel = 2;
                PlayerPrefs.SetInt("giftLevel", 2);
                persent.text = "0/3";
                rewardText.text = "+7";
            }
            else
            {
                // Shows progress inside the tier, such as "1/2" after the first view at tier 1.
                persent.text = (adView + 1) + "/2";
            }
        }
        else if (giftLevel == 2)
        {
            FlyDiamond.Instance.IAP_Star(generatePos);
            Diamond.Instance.GetDiamond(7);
            TTADManager.Instance.Get_Coins(7, "StarGift");
            AdjustManager.Instance.AdJustEvent_GetStar(7, "StarGift");
            if (adView + 1 >= 3)
            {
                PlayerPrefs.SetInt("adViewNumber", 0);
                giftLevel = 3;
                PlayerPrefs.SetInt("giftLevel", 3);
                persent.text = "0/5";
                rewardText.text = "+10";
            }
            else
            {
                persent.text = (adView + 1) + "/3";
            }
        }
        else if (giftLevel == 3)
        {
            FlyDiamond.Instance.IAP_Star(generatePos);
            Diamond.Instance.GetDiamond(10);
            TTADManager.Instance.Get_Coins(10, "StarGift");
            AdjustManager.Instance.AdJustEvent_GetStar(10, "StarGift");
            if (adView + 1 >= 5)
            {
                PlayerPrefs.SetInt("adViewNumber", 0);
                giftLevel = 4;
                PlayerPrefs.SetInt("giftLevel", 4);
                // Tier 4 ends the gift: the button is disabled and the label switches to finished
                // text.
                adBtn.interactable = false;
                // Chinese and Simplified Chinese system languages get the localized label, and
                // every other language gets the English one.
                if (Application.systemLanguage == SystemLanguage.Chinese ||
                   Application.systemLanguage == SystemLanguage.ChineseSimplified)
                {
                    persent.text = "已领取";
                }
                else
                {
                    persent.text = "RECEIVED";
                }
            }
            else
            {
                persent.text = (adView + 1) + "/5";
            }
        }
    }

    void InitUI()
    {
        int adView = PlayerPrefs.GetInt("adViewNumber", 0);
        // A player with no stored tier starts at tier 1.
        giftLevel = PlayerPrefs.GetInt("giftLevel", 1);
        if (giftLevel == 1)
        {
            rewardText.text = "+5";
            persent.text = adView + "/2";
        }
        else if (giftLevel == 2)
        {
            rewardText.text = "+7";
            persent.text = adView + "/3";
        }
        else if (giftLevel == 3)
        {
            rewardText.text = "+10";
            persent.text = adView + "/5";
        }
        else
        {
            // Any tier outside 1 to 3, including 4, shows the finished state with the button
            // disabled.
            rewardText.text = "+10";
            adBtn.interactable = false;
            if (Application.systemLanguage == SystemLanguage.Chinese ||
                   Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                persent.text = "已领取";
            }
            else
            {
                persent.text = "RECEIVED";
            }
        }
    }

    void CheckButton()
    {
        // The button is re-enabled first, so InitUI disables it again only when the gift is
        // finished.
        adBtn.interactable = true;
        InitUI();
    }
   
}
