/*
 * Measures how long the app was away, shows a popup that pauses the game and offers gold for that
 * time, and pays it out at one of three rates. The last-seen moment is stored in PlayerPrefs
 * "offlineTime" on quit, on pause and 5 seconds after Start. Start and resume read it back through
 * AutoPopOffline, which sets offlineGoldInt for the payout methods. Resume also shortens two
 * countdowns by the seconds away. A separate coroutine reads the time from the network and resets
 * daily PlayerPrefs values when the day changes.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class OfflineReward : MonoBehaviour
{
    public GameObject offlineGO;
    public Transform goldPos;
    public Text offlineGold;
    private float offlineGoldInt;
    private DateTime currentDate, oldDate;
    public static OfflineReward Instance { get { return instance; } }
    static OfflineReward instance;
    void Awake()
    {
        // The popup sets timeScale to 0, so it is set back to 1 whenever this object wakes.
        Time.timeScale = 1;
        instance = this;
        StartCoroutine(GetNetWorkTime());
    }
    void Start()
    {
        // Until "DragGuide" is nonzero, nothing is offered and no timestamp is scheduled.
        if (PlayerPrefs.GetInt("DragGuide", 0) == 0)
            return;
        AutoPopOffline();
        // Invoke runs on scaled time, so while the popup holds timeScale at 0 this write waits and
        // is made 5 seconds after play resumes.
        Invoke("SetCurrentTime", 5);
    }
    void SetCurrentTime()
    {
        // ToBinary keeps the DateTime kind, which FromBinary in OfflineTime restores before
        // subtracting from DateTime.Now.
        PlayerPrefs.SetString("offlineTime", DateTime.Now.ToBinary().ToString());
    }
    void OnApplicationQuit()
    {
        PlayerPrefs.SetString("offlineTime", DateTime.Now.ToBinary().ToString());
    }
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            PlayerPrefs.SetString("offlineTime", DateTime.Now.ToBinary().ToString());
        }
        else
        {
            if (PlayerPrefs.GetInt("DragGuide", 0) == 0)
                return;
            int offlineSeconds = OfflineTime_Seconds();
            int money = Timer.Instance.moneyTimeInt;
            // A zero counter is left alone. Any other is reduced by the time away but not below 1:
            // 300 with 120 seconds away becomes 180, and with 400 away it becomes 1.
            if (money != 0)
            {
                if (money > offlineSeconds)
                {
                    Timer.Instance.moneyTimeInt -= offlineSeconds;
                }
                else
                {
                    Timer.Instance.moneyTimeInt = 1;
                }
            }

            // Same rule as above, applied to AutoMergePop's remaining time.
            int merge = AutoMergePop.Instance.remainTime;
            if (merge != 0)
            {
                if (merge > offlineSeconds)
                {
                    AutoMergePop.Instance.remainTime -= offlineSeconds;
                }
                else
                {
                    AutoMergePop.Instance.remainTime = 1;
                }
            }
            AutoPopOffline();

        }
    }

    public void GetOfflineReward()
    {
        offlineGO.SetActive(false);
        Time.timeScale = 1;
        // All three payouts share this base: a quarter here, half for stars, and base / 1.2 for
        // ads, so a base of 1200 pays 300, 600 or 1000.
        float gold = offlineGoldInt / 4;
        FlyDiamond.Instance.DestroyBrick(gold, false, true);
        TTADManager.Instance.Click_Award("OfflineReward");
        AdjustManager.Instance.AdJustEvent_OfflineReward("normal");
        if (CheckIn.Instance.autoPop)
            CheckIn.Instance.OnOpenBtn();
        ShopManager.Instance.commonStar.SetActive(false);
    }
    public void GetAdOfflineReward()
    {
        // On this path gold is paid inside the RewardFinish handler, so it is granted only when
        // that event fires, not when the ad is shown.
        if (TTADManager.Instance.couldShow)
        {
            TTADManager.Instance.Ad_Show_Event("offline_reward");
            TTADManager.Instance.Ad_Button_Click("offline_reward");
            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();
            TTADManager.Instance.RewardFinish += () =>
            {
                TTADManager.Instance.Ad_View("offline_reward");
                float gold = offlineGoldInt / 1.2f;
                FlyDiamond.Instance.DestroyBrick(gold, false, true);
                TTADManager.Instance.Click_Award("OfflineReward");
                AdjustManager.Instance.AdJustEvent_OfflineReward("ad");
                offlineGO.SetActive(false);
                Time.timeScale = 1;
                if (CheckIn.Instance.autoPop)
                    CheckIn.Instance.OnOpenBtn();
            };
            ShopManager.Instance.commonStar.SetActive(false);
        }
        else
        {
            AdjustManager.Instance.AdJustEvent_AdClick("offline_reward");
            if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
            {
                AdMobManager.Instance.rewardBasedVideo.Show();

                AdjustManager.Instance.AdJustEvent_AdShow("offline_reward");
                // Cleared before subscribing so a reward left from an earlier video does not count
                // for this one.
                adreward = false;
                // Both handlers are removed again in RewardBasedVideo_OnAdClosed, so each show has
                // one subscription of each.
                AdMobManager.Instance.rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
                AdMobManager.Instance.rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed;
                ShopManager.Instance.commonStar.SetActive(false);
            }
            else
                TipPop.GenerateStarTip(2);
        }
    }
    /// <summary>
    /// Reward and close arrive as separate events: OnAdRewarded sets this and OnAdClosed pays only
    /// if it was set first.
    /// </summary>
    bool adreward;
    private void RewardBasedVideo_OnAdRewarded(object sender, GoogleMobileAds.Api.Reward e)
    {
        adreward = true;
    }

    private void RewardBasedVideo_OnAdClosed(object sender, System.EventArgs e)
    {
        if (adreward)
        {
            float gold = offlineGoldInt / 1.2f;
            FlyDiamond.Instance.DestroyBrick(gold, false, true);
            offlineGO.SetActive(false);
            Time.timeScale = 1;
            if (CheckIn.Instance.autoPop)
                CheckIn.Instance.OnOpenBtn();
        }
        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        // Loads the next video so IsLoaded can be true on a later attempt.
        AdMobManager.Instance.RequestRewardBasedVideo();
    }

    public void GetStarOfflineReward()
    {
        // The balance is read straight from PlayerPrefs "star", and Diamond.UseDiamond deducts the
        // price after the payout.
        int currentStar = PlayerPrefs.GetInt("star", 0);
        int price = ShopManager.Instance.GetStarPrice();
        if (currentStar >= price)
        {
            Time.timeScale = 1;
            offlineGO.SetActive(false);
            float gold = offlineGoldInt / 2;
            FlyDiamond.Instance.DestroyBrick(gold, false, true);
            TTADManager.Instance.Click_Award("OfflineReward");
            AdjustManager.Instance.AdJustEvent_OfflineReward("star");
            Diamond.Instance.UseDiamond(price);
            TTADManager.Instance.Consume_Star("Offlineline", price);
            AdjustManager.Instance.AdJustEvent_UseStar("Offlineline", price);
            if (CheckIn.Instance.autoPop)
                CheckIn.Instance.OnOpenBtn();
            ShopManager.Instance.commonStar.SetActive(false);
        }
        else
        {
            // With too few stars the popup stays open and only a tip is shown.
            TipPop.GenerateStarTip(1);
        }
    }
    void AutoPopOffline()
    {
        // Coming back from a challenge consumes this flag and skips the popup once, leaving the
        // stored time untouched.
        if (PlayerPrefs.GetInt("FromChallenge", 0) == 1)
        {
            PlayerPrefs.SetInt("FromChallenge", 0);
            return;
        }

        // Minutes are truncated, so 4 min 59 s gives 4 and no popup.
        int offlineTime = OfflineTime();
        if (offlineTime >= 5) // offline 5 minutes
        {
            offlineGO.SetActive(true);
            ShootShop3D.Instance.OnShopBackBtn();
            // Scaled time stays paused while the popup is open, and every payout path sets it back
            // to 1.
            Time.timeScale = 0;
            if (offlineTime > 3 * 60) // up to three hours
                offlineTime = 3 * 60;
            // Gold is max level × 60 × minutes × the offlineOneHealth entry for maxFortLv (default
            // 1, index 0). For example, level 3, 10 minutes and an entry of 2 give 3600.
            offlineGoldInt = Plantform3D.Instance.GetMaxLevel() * 60f * offlineTime * BrickGenerate.Instance.offlineOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1];

            offlineGold.text = Conversion.StringUnit(offlineGoldInt);
        }
    }

    int OfflineTime()
    {
        currentDate = DateTime.Now;

        // With no stored time the default is now, so the difference is 0 and nothing is offered. A
        // clock set back gives a negative result.
        long oldDateBinary = Convert.ToInt64(PlayerPrefs.GetString("offlineTime", currentDate.ToBinary().ToString()));

        DateTime oldDate = DateTime.FromBinary(oldDateBinary);

        TimeSpan difference = currentDate.Subtract(oldDate);

        return (int)difference.TotalMinutes;
    }

    /// <summary>
    /// Same calculation as OfflineTime but in whole seconds, used for the countdown reductions on
    /// resume.
    /// </summary>
    public int OfflineTime_Seconds()
    {
        currentDate = DateTime.Now;

        long oldDateBinary = Convert.ToInt64(PlayerPrefs.GetString("offlineTime", currentDate.ToBinary().ToString()));

        DateTime oldDate = DateTime.FromBinary(oldDateBinary);

        TimeSpan difference = currentDate.Subtract(oldDate);

        return (int)difference.TotalSeconds;
    }
    IEnumerator GetNetWorkTime()
    {
        UnityWebRequest req = UnityWebRequest.Get("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=2");
        yield return req.SendWebRequest();
        // An answer counts only with ten digits after its first '=', as read below.
        if (req.error == null && Regex.IsMatch(req.downloadHandler.text, @"^[^=]*=\d{10}"))
        {
            int oldDate = PlayerPrefs.GetInt("DayOfYear", 0);
            // Keeps the first ten characters after the first '='.
            string time = req.downloadHandler.text.Split('=')[1].Substring(0, 10);
            req.Dispose();

            DateTime sTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Appending seven zeros turns seconds into 100 ns ticks: 0000086400 becomes
            // 864000000000 ticks, one day, which gives 2 Jan 1970 UTC.
            long lTime = long.Parse(time + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);

            // Takes midnight UTC of 1 Jan 1970, adds the server's seconds, turns that into local
            // time and shifts back four hours, so the daily reset happens at local 4 am rather than
            // at midnight.
            DateTime newDate = sTime.Add(toNow).ToLocalTime().AddHours(-4);
            // Only a changed day of year resets the daily values below. Restarting on the same day
            // leaves them as they are.
            if (newDate.DayOfYear != oldDate)
            {
                PlayerPrefs.SetInt("DayOfYear", newDate.DayOfYear);
                PlayerPrefs.SetInt("NewDay", 1);
                PlayerPrefs.SetInt("giftLevel", 1);
                PlayerPrefs.SetInt("adViewNumber", 0);
                PlayerPrefs.SetInt("FreeTurnTable", 3);
                PlayerPrefs.SetInt("RemainChallenge", 3);
                PlayerPrefs.SetInt("TurntablePrice", 5);
                PlayerPrefs.SetFloat("UpgradeTurn", 1f);
                PlayerPrefs.SetInt("BattleStar", 0);


                // guoqing is 1 only for days 1 to 7 of October in the shifted date, and it is
                // recomputed only on a new day.
                if (newDate.Month == 10)
                {
                    if (newDate.Day >= 1 && newDate.Day <= 7)
                        PlayerPrefs.SetInt("guoqing", 1);
                    else
                        PlayerPrefs.SetInt("guoqing", 0);
                }
                else
                    PlayerPrefs.SetInt("guoqing", 0);
            }
            // Runs after every successful fetch, whether or not the day changed, and waits 1
            // scaled second, so it is delayed while timeScale is 0.
            Invoke("CheckNewDay", 1);
            // Unity's object check skips this when no GuoQing instance exists.
            if (GuoQing.Instance)
                GuoQing.Instance.ShowHideGuoqing();
        }
        else
        {
            req.Dispose();
            // On a network error or an answer without the time it retries every 5 real seconds with
            // no limit. Real time is used because timeScale may be 0 while the popup is open.
            yield return new WaitForSecondsRealtime(5f);
            StartCoroutine(GetNetWorkTime());
        }
    }
    private void CheckNewDay()
    {
        CheckIn.Instance.CheckNewDay();
    }

}
