// Stand-in for the Google Mobile Ads rewarded video API (plain: an ad loads on the next frame and, when shown, is watched to its end).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs
    {
        public string Type = "reward";
        public double Amount = 1;
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance = new RewardBasedVideoAd();
        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        static RewardBasedVideoAd()
        {
            // a test run starts with a fresh ad and no handlers left from the last one
            EngineHost.Resetting += () => instance = new RewardBasedVideoAd();
        }

        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        private bool loaded;
        private bool loading;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (loaded || loading)
            {
                return;
            }
            loading = true;
            EngineHost.Post(() =>
            {
                loading = false;
                loaded = true;
                Debug.Log("AdMob: rewarded video loaded");
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("AdMob: no rewarded video loaded");
                return;
            }
            loaded = false;
            Debug.Log("AdMob: rewarded video shown");
            EngineHost.Post(() => { if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty); }, 1);
            EngineHost.Post(() => { if (OnAdRewarded != null) OnAdRewarded(this, new Reward()); }, 2);
            EngineHost.Post(() => { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); }, 3);
        }
    }
}
