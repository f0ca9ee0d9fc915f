/*
 * Runs the UFO reward popup. Enabling it pauses the game, shows the package or earnings panel
 * according to type, refreshes which buttons can be pressed and scales the panels in. Each panel
 * can be paid for with a rewarded ad or with stars, or taken free during the UFO guide. Every
 * route grants its reward and ends in OnBackBtn, which hides the popup, restores Time.timeScale
 * and schedules the next UFO flight through Eventt. The AdMob route keeps the adreward flag
 * between the rewarded and closed callbacks, so the reward is granted only after a completed view.
 */
using DG.Tweening;
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.UI;

public class EventPop : MonoBehaviour
{
    /// <summary>
    /// A value of 1 shows the fort package panel and 2 the earnings panel. Eventt.OnMouseDown sets
    /// it before activating this object, because OnEnable reads it.
    /// </summary>
    [HideInInspector]
    public int type = 1;

    public Text starText1;
    public Text starText2;
    /// <summary>
    /// Price read from ShopManager when the popup opens; both star buttons spend this amount.
    /// </summary>
    private int starPrice;

    public GameObject package;
    public GameObject earnings;

    public Transform back;

    public Button adbtn_package;
    public Button adbtn_earnings;
    public Button starbtn_package;
    public Button starbtn_earnings;
    /// <summary>
    /// Free markers, switched on by Eventt during the UFO guide and off again in OnDisable.
    /// </summary>
    public GameObject free_package;
    public GameObject free_earning;

    private void OnEnable()
    {
        // Pausing stops scaled-time gameplay; the popup's tweens use unscaled time, so they still
        // run.
        Time.timeScale = 0;

        if (type == 1)
        {
            package.SetActive(true);
        }

        if(type == 2)
        {
            earnings.SetActive(true);
        }
        CheckButton();
        Show();
    }

    private void CheckButton()
    {
        // Star buttons are enabled only when the saved star count covers the price. For example,
        // with 30 stars and a price of 50, both stay disabled.
        int star = PlayerPrefs.GetInt("star", 0);
        starPrice = ShopManager.Instance.GetStarPrice();

        starText1.text = starPrice.ToString();
        starText2.text = starPrice.ToString();

        if (star >= starPrice)
        {
            starbtn_package.interactable = true;
            starbtn_earnings.interactable = true;
        }
        else
        {
            starbtn_package.interactable = false;
            starbtn_earnings.interactable = false;
        }

        // Ad buttons are enabled when either ad network has an ad ready.
        if (TTADManager.Instance.couldShow || AdMobManager.Instance.rewardBasedVideo.IsLoaded())
        {
            adbtn_earnings.interactable = true;
            adbtn_package.interactable = true;
        }
        else
        {
            adbtn_earnings.interactable = false;
            adbtn_package.interactable = false;
        }
    }

    private void OnDisable()
    {
        package.SetActive(false);
        earnings.SetActive(false);
        free_package.SetActive(false);
        free_earning.SetActive(false);
        // Scales go back to zero, so the next Show grows the panels from nothing again.
        Reset();
    }

    public void OnBackBtn()
    {
        gameObject.SetActive(false);
        Eventt.Instance.DelayMove();
        // Restores normal speed after the pause set in OnEnable.
        Time.timeScale = 1;
    }

    #region UFO的转盘功能

    public void OnAdBtn_Earning()
    {
        // The TT network is used when it can show; otherwise AdMob is tried.
        if (TTADManager.Instance.couldShow)
        {
            TTADManager.Instance.Ad_Show_Event("UFO_Earningx5");
            TTADManager.Instance.Ad_Button_Click("UFO_Earningx5");

            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();

            // The reward runs from TTADManager's RewardFinish event, whenever that manager raises
            // it.
            TTADManager.Instance.RewardFinish += delegate ()
            {
                TTADManager.Instance.Ad_View("UFO_Earningx5");

                FlyDiamond.Instance.StartAddtionBuff();
                Eventt.Instance.DelayMove();
                PSManager.Instance.FiveAnima.SetActive(true);
                OnBackBtn();
            };
        }
        else
        {
            AdjustManager.Instance.AdJustEvent_AdClick("UFO_Earningx5");

            if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
            {
                AdjustManager.Instance.AdJustEvent_AdShow("UFO_Earningx5");
                
                AdMobManager.Instance.rewardBasedVideo.Show();
                // Cleared for this view. Only OnAdRewarded sets it, so closing the ad early grants
                // nothing.
                adreward = false;
                AdMobManager.Instance.rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
                AdMobManager.Instance.rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed;
            }
            else
            {
                // Neither network has an ad ready, so a tip is shown instead.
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
            FlyDiamond.Instance.StartAddtionBuff();
            Eventt.Instance.DelayMove();
            PSManager.Instance.FiveAnima.SetActive(true);

            OnBackBtn();
        }

        // Both handlers are removed after each close, so a later view does not run them again. A
        // new video is then requested for the next use.
        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        AdMobManager.Instance.RequestRewardBasedVideo();
    }

    public void OnStarBtn_Earning()
    {
        // The balance check is the button's interactable state, set by CheckButton when the popup
        // opened.
        Diamond.Instance.UseDiamond(starPrice);
        TTADManager.Instance.Consume_Star("Earningx5",starPrice);
        AdjustManager.Instance.AdJustEvent_UseStar("Earningx5",starPrice);

        FlyDiamond.Instance.StartAddtionBuff();
        Eventt.Instance.DelayMove();
        PSManager.Instance.FiveAnima.SetActive(true);
        OnBackBtn();
    }

    public void OnFreeBtn_Earning()
    {
        FlyDiamond.Instance.StartAddtionBuff();
        Eventt.Instance.DelayMove();
        PSManager.Instance.FiveAnima.SetActive(true);
        OnBackBtn();
    }

    public void OnAdBtn_Package()
    {
        if (TTADManager.Instance.couldShow)
        {
            TTADManager.Instance.Ad_Show_Event("UFO_FortPackage");
            TTADManager.Instance.Ad_Button_Click("UFO_FortPackage");

            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();

            TTADManager.Instance.RewardFinish += delegate ()
            {
                TTADManager.Instance.Ad_View("UFO_FortPackage");

                PackageManager.Instance.GenerateByEvent();

                Eventt.Instance.DelayMove();
                OnBackBtn();
            };
        }
        else
        {
            AdjustManager.Instance.AdJustEvent_AdClick("UFO_FortPackage");

            if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
            {
                AdjustManager.Instance.AdJustEvent_AdShow("UFO_FortPackage");
                
                AdMobManager.Instance.rewardBasedVideo.Show();
                adreward = false;
                AdMobManager.Instance.rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
                // Shares OnAdRewarded with the earnings path but closes into its own handler,
                // which grants the package.
                AdMobManager.Instance.rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed2;
            }
            else
            {
                TipPop.GenerateStarTip(2);
            }
        }

        

        
    }

    private void RewardBasedVideo_OnAdClosed2(object sender, EventArgs e)
    {
        if (adreward)
        {
            PackageManager.Instance.GenerateByEvent();
            Eventt.Instance.DelayMove();
            OnBackBtn();
        }

        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed2;
        AdMobManager.Instance.RequestRewardBasedVideo();
    }

    public void OnStarBtn_Package()
    {
        Diamond.Instance.UseDiamond(starPrice);
        TTADManager.Instance.Consume_Star("FortPackage", starPrice);
        AdjustManager.Instance.AdJustEvent_UseStar("FortPackage",starPrice);

        PackageManager.Instance.GenerateByEvent();
        Eventt.Instance.DelayMove();

        OnBackBtn();
    }

    public void OnFreeBtn_Package()
    {
        PackageManager.Instance.GenerateByEvent();
        Eventt.Instance.DelayMove();

        OnBackBtn();
    }


    #endregion

    /// <summary>
    /// SetUpdate(true) runs these tweens on unscaled time, which they need because timeScale is 0
    /// while the popup is open. Delays of 0, 0.1 and 0.2 seconds stagger the package panel, the
    /// earnings panel and the back button.
    /// </summary>
    private void Show()
    {
        package.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
        earnings.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.1f);

        back.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.2f);
    }

    private void Reset()
    {
        back.localScale = Vector3.zero ;

        package.transform.localScale = Vector3.zero;
        earnings.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// True once AdMob reports a reward for the current view; read by both closed handlers.
    /// </summary>
    private bool adreward;
}
