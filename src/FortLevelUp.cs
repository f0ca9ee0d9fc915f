/*
 * Shows the fort level-up popup and pays out its reward through a rewarded ad. Callers attach
 * handlers to AdFinish or AdFinishQuick for a watched ad and to AdBack or AdBackQuick for closing
 * without one; OpenPop clears all four first, so only handlers added after the latest OpenPop run.
 * The ad comes from TTADManager when it can show, otherwise from AdMob.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class FortLevelUp : MonoBehaviour
{
    private static FortLevelUp instance;
    public static FortLevelUp Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject fortLevelUpPop;
    public Image curFort;
    public Image nextFort;
    public Button adBtn;

    private bool adreward;

    public delegate void AdDe();
    public event AdDe AdFinish;

    public delegate void AdDeQuick();
    public event AdDeQuick AdFinishQuick;

    public delegate void AdBackDe();
    public event AdBackDe AdBack;

    public delegate void AdBackDeQuick();
    public event AdBackDeQuick AdBackQuick;

    private void Awake()
    {
        instance = this;
    }

    public void OpenPop(int level)
    {
        AdFinish = null;
        AdBack = null;
        AdFinishQuick = null;
        AdBackQuick = null;
        // Sprites are read at level-1 and level+1 in fortSprite, so level must be at least 1 and
        // level+1 a valid index.
        curFort.sprite = ShopManager.Instance.fortSprite[level - 1];
        nextFort.sprite = ShopManager.Instance.fortSprite[level + 1];
        fortLevelUpPop.SetActive(true);
        Time.timeScale = 0;
    }

    public void ClosePop()
    {
        fortLevelUpPop.SetActive(false);
        // Time resumes only when a back handler is attached; with none, timeScale stays 0 after
        // closing.
        if (AdBack != null)
        {
            AdBack();
            Time.timeScale = 1;
        }
        if (AdBackQuick != null)
        {
            AdBackQuick();
            Time.timeScale = 1;
        }
    }

    public void OnAdBtn(int level)
    {
        if (TTADManager.Instance.couldShow)
        {
            TTADManager.Instance.Ad_Show_Event("FortLevelUp");
            TTADManager.Instance.Ad_Button_Click("FortLevelUp");
            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();
            TTADManager.Instance.RewardFinish += delegate
            {
                TTADManager.Instance.Ad_View("FortLevelUp");
                // Time resumes only if a finish handler exists; either way the popup closes and
                // the shop back action runs.
                if (AdFinish != null)
                {
                    AdFinish();
                    Time.timeScale = 1;
                }
                if (AdFinishQuick != null)
                {
                    AdFinishQuick();
                    Time.timeScale = 1;
                }
                fortLevelUpPop.SetActive(false);
                ShootShop3D.Instance.OnShopBackBtn();
            };
        }
        else
        {
            AdjustManager.Instance.AdJustEvent_AdClick("FortLevelUp");
            if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
            {
                AdjustManager.Instance.AdJustEvent_AdShow("FortLevelUp");
                AdMobManager.Instance.rewardBasedVideo.Show();
                // adreward is reset on each show; only the OnAdRewarded callback sets it, and
                // OnAdClosed pays out only when it is set.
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

    private void RewardBasedVideo_OnAdRewarded(object sender, Reward e)
    {
        adreward = true;
    }

    private void RewardBasedVideo_OnAdClosed(object sender, EventArgs e)
    {
        if (adreward)
        {
            if (AdFinish != null)
            {
                AdFinish();
                Time.timeScale = 1;
            }
            if (AdFinishQuick != null)
            {
                AdFinishQuick();
                Time.timeScale = 1;
            }
            fortLevelUpPop.SetActive(false);
            ShootShop3D.Instance.OnShopBackBtn();
        }
        // Both handlers are removed and a new video requested on every close, rewarded or not, so
        // the next OnAdBtn subscribes once more against a fresh load.
        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        AdMobManager.Instance.RequestRewardBasedVideo();
    }
}
