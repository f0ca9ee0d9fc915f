/*
 * Runs a seven-day daily check-in popup from two PlayerPrefs keys: "NewDay" above zero means
 * today's reward is unclaimed, and "CheckInDay" counts claimed days and indexes both the reward
 * table and the ticked-day markers. CheckNewDay opens the popup only when the flag is set and the
 * offline-reward panel is hidden. Opening waits until the game is unpaused and no guide is
 * running, then pauses time. Claiming directly, or through a rewarded ad for double, advances the
 * day, clears the flag and replaces the buttons with the tomorrow marker, and closing scales the
 * panel away and resumes time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using GoogleMobileAds.Api;


public class CheckIn : MonoBehaviour {

    public GameObject checkInPop;
    public GameObject[] gettedGOs;
    public Button claimBtn;
    public Button adBtn;
    public GameObject tomorrow;
    public Transform content;
    /// <summary>
    /// Stars per check-in day, filled in Start and indexed by CheckInDay before it is incremented,
    /// so day 0 pays 5 and day 6 pays 40.
    /// </summary>
    int[] rewards;

    [HideInInspector]
    public bool autoPop;
    public Transform generateStarPos;

    static CheckIn instance;
    public static CheckIn Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // Instance stays null until this Awake has run.
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        rewards = new int[7] { 5, 7, 10, 15, 20, 30, 40 };
    }

    public void CheckNewDay()
    {
        if ( PlayerPrefs.GetInt("NewDay", 0) > 0 )
        {
            autoPop = true;
            // While the offline-reward panel is showing, the popup is not opened here, though
            // autoPop is still left true.
            if ( !OfflineReward.Instance.offlineGO.activeSelf )
            {
                OnOpenBtn();
            }
           

        }
        else
        {
            autoPop = false;
        }
    }

    public void OnOpenBtn()
    {
        StartCoroutine(OnOpenBtnIE());
    }

    IEnumerator OnOpenBtnIE()
    {
        // Polls every three real-time seconds and leaves only when time is not paused and none of
        // the guide flags is set, so the popup never covers a guide or another pause.
        while (true)
        {
            if (Time.timeScale != 0)
            {
                if (!(GuideManager.Instance.buyGuiding || GuideManager.Instance.mergeGuiding ||
                    GuideManager.Instance.dragGuiding || GuideManager.Instance.automergeGuiding || GuideManager.Instance.aimGuiding || GuideManager.Instance.speedupGuiding ||
                    GuideManager.Instance.ufoGuiding || GuideManager.Instance.challengeGuiding || GuideManager.Instance.turntableGuiding || GuideManager.Instance.rankupGuiding || 
                    GuideManager.Instance.bankGuiding || GuideManager.Instance.trashGuiding || GuideManager.Instance.battleGuiding))
                {
                    break;
                }
            }
            yield return new WaitForSecondsRealtime(3);
        }
        
        CheckButton();
        checkInPop.SetActive(true);
        ShopManager.Instance.commonStar.SetActive(true);
        // From() grows the panel from zero to its current scale, and SetUpdate(true) makes it use
        // unscaled time because timeScale is set to zero just below.
        content.DOScale(0, 0.3f).From().SetUpdate(true).SetEase(Ease.OutBack);
        int checkinguiDay = PlayerPrefs.GetInt("CheckInDay", 0);
        // After seven claims the stored day resets to 0 on the next open, so the cycle starts over
        // at the 5-star reward.
        if (checkinguiDay >= 7)
        {
            PlayerPrefs.SetInt("CheckInDay", 0);
            checkinguiDay = 0;
        }
        // Ticks the markers for days already claimed; for example, CheckInDay 3 activates
        // gettedGOs[0] to gettedGOs[2].
        for (int i = 0; i < checkinguiDay; i++)
        {
            gettedGOs[i].SetActive(true);
        }
        Time.timeScale = 0;
        FortGenerate3D.Instance.ResetDragFort();
    }

    public void OnCloseBtn()
    {
        // Shrinks on unscaled time, then hides the panel, restores scale one so the next open's
        // From() starts from the right size, and resumes time.
        content.DOScale(0, 0.3f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(delegate () {
            checkInPop.SetActive(false);
            content.localScale = Vector3.one;
            Time.timeScale = 1;
        });
        ShopManager.Instance.commonStar.SetActive(false);
    }

    public void OnClaimBtn()
    {
        // The value read before incrementing picks the reward; for example, a stored 2 pays
        // rewards[2] = 10 and stores 3.
        int checkinguiDay = PlayerPrefs.GetInt("CheckInDay", 0);

        PlayerPrefs.SetInt("CheckInDay", checkinguiDay + 1);       
        PlayerPrefs.SetInt("NewDay", 0);
        FlyDiamond.Instance.IAP_Star(generateStarPos);
        Diamond.Instance.GetDiamond(rewards[checkinguiDay]);

        TTADManager.Instance.Get_Coins(rewards[checkinguiDay], "CheckIn");
        AdjustManager.Instance.AdJustEvent_GetStar(rewards[checkinguiDay], "CheckIn");
        autoPop = false;

        gettedGOs[checkinguiDay].SetActive(true);
        gettedGOs[checkinguiDay].transform.DOScale(0, 0.2f).From().SetUpdate(true);

        claimBtn.gameObject.SetActive(false);
        adBtn.gameObject.SetActive(false);
        tomorrow.SetActive(true);
        // Reports the claimed day as one-based, with "no" marking the plain claim.
        TTADManager.Instance.Daily_Reward(checkinguiDay + 1, "no");
        AdjustManager.Instance.AdJustEvent_CheckIn(checkinguiDay + 1, "no");
    }

    public void OnAdBtn()
    {
        // Uses the TTADManager reward path when couldShow is set, otherwise the AdMob rewarded
        // video; both grant twice the day's reward.
        if (TTADManager.Instance.couldShow)
        {
            TTADManager.Instance.Ad_Show_Event("CheckIn");
            TTADManager.Instance.Ad_Button_Click("CheckIn");
            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();
            TTADManager.Instance.RewardFinish += delegate ()
            {
                TTADManager.Instance.Ad_View("CheckIn");             
                int checkinguiDay = PlayerPrefs.GetInt("CheckInDay", 0);
                
                PlayerPrefs.SetInt("CheckInDay", checkinguiDay + 1);          
                PlayerPrefs.SetInt("NewDay", 0);
                FlyDiamond.Instance.IAP_Star(generateStarPos);
                Diamond.Instance.GetDiamond(rewards[checkinguiDay] * 2);

                TTADManager.Instance.Get_Coins(rewards[checkinguiDay] * 2, "CheckIn");
                AdjustManager.Instance.AdJustEvent_GetStar(rewards[checkinguiDay] * 2, "CheckIn");
                autoPop = false;

                gettedGOs[checkinguiDay].SetActive(true);
                gettedGOs[checkinguiDay].transform.DOScale(0, 0.2f).From().SetUpdate(true);

                claimBtn.gameObject.SetActive(false);
                adBtn.gameObject.SetActive(false);
                tomorrow.SetActive(true);
                TTADManager.Instance.Daily_Reward(checkinguiDay + 1, "yes");
                AdjustManager.Instance.AdJustEvent_CheckIn(checkinguiDay + 1, "yes");
            };
                      
        }
        else
        {
            AdjustManager.Instance.AdJustEvent_AdClick("CheckIn");
            if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
            {
                AdMobManager.Instance.rewardBasedVideo.Show();
                AdjustManager.Instance.AdJustEvent_AdShow("CheckIn");
                // Cleared before subscribing so that only a reward from this showing counts.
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


    /// <summary>
    /// Set by the rewarded callback and read in the closed callback, so stars are granted only
    /// after the video closes.
    /// </summary>
    bool adreward;
    void RewardBasedVideo_OnAdRewarded(object sender, Reward e)
    {
        adreward = true;
    }

    void RewardBasedVideo_OnAdClosed(object sender, EventArgs e)
    {
        if (adreward)
        {
            int checkinguiDay = PlayerPrefs.GetInt("CheckInDay", 0);

            PlayerPrefs.SetInt("CheckInDay", checkinguiDay + 1);
            PlayerPrefs.SetInt("NewDay", 0);
            FlyDiamond.Instance.IAP_Star(generateStarPos);
            Diamond.Instance.GetDiamond(rewards[checkinguiDay] * 2);
            autoPop = false;

            gettedGOs[checkinguiDay].SetActive(true);
            gettedGOs[checkinguiDay].transform.DOScale(0, 0.2f).From().SetUpdate(true);

            claimBtn.gameObject.SetActive(false);
            adBtn.gameObject.SetActive(false);
            tomorrow.SetActive(true);
        }

        // Both handlers are removed and a new video requested whether or not a reward was earned.
        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        AdMobManager.Instance.RequestRewardBasedVideo();
    }

    void CheckButton()
    {
        int unlockday = PlayerPrefs.GetInt("NewDay", 0);
        // A zero or negative flag shows the already-claimed state, and a positive one makes the
        // claim button usable.
        if (unlockday <= 0)
        {            
            claimBtn.gameObject.SetActive(false);
            adBtn.gameObject.SetActive(false);
            tomorrow.SetActive(true);
        }
        else if (unlockday > 0)
        {
            claimBtn.interactable = true;
        }
        else
        {
            claimBtn.interactable = false;
        }
    }

    /// <summary>
    /// Requests a web page: on success it waits three real seconds and calls CheckNewDay, and on
    /// error it restarts itself after five seconds of scaled time.
    /// </summary>
    IEnumerator CheckNetWork()
    {
        WWW req = new WWW("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=2");
        yield return req;
        if (req.error == null)
        {
            yield return new WaitForSecondsRealtime(3);
            CheckNewDay();
        }
        else
        {
            yield return new WaitForSeconds(5);
            StartCoroutine(CheckNetWork());
        }
    }
}
