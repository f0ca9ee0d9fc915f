using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Google AdMob rewarded video. One video is requested at start; the callers request the next one
/// when theirs closes.
/// </summary>
public class AdMobManager : MonoBehaviour
{
    private static AdMobManager instance;
    public static AdMobManager Instance
    {
        get
        {
            return instance;
        }
    }

    public string adUnitId;
    [HideInInspector]
    public RewardBasedVideoAd rewardBasedVideo;

    private void Awake()
    {
        instance = this;
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        RequestRewardBasedVideo();
    }

    public void RequestRewardBasedVideo()
    {
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }
}
