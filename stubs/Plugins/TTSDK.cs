// Stand-in for ByteDance's TTSDK (the TT rewarded video and the cross-promotion banner; plain: a video loads on the next frame and, when shown, is watched to its end).
using System;
using UnityEngine;

namespace TTSDK
{
    public class TTRewardedVideoAd
    {
        public event Action OnLoad;
        // true when the video was watched to its end
        public event Action<bool> OnClose;

        private string adId;
        private bool loaded;

        public TTRewardedVideoAd(string adId)
        {
            this.adId = adId;
        }

        public void Load()
        {
            EngineHost.Post(() =>
            {
                loaded = true;
                Debug.Log("TT: rewarded video loaded " + adId);
                if (OnLoad != null) OnLoad();
            });
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("TT: no rewarded video loaded");
                return;
            }
            loaded = false;
            Debug.Log("TT: rewarded video shown " + adId);
            EngineHost.Post(() => { if (OnClose != null) OnClose(true); }, 3);
        }
    }

    public static class TT
    {
        public static TTRewardedVideoAd CreateRewardedVideoAd(string adId)
        {
            return new TTRewardedVideoAd(adId);
        }

        public static void ShowCrossBanner(int x, int y)
        {
            Debug.Log("TT: cross-promotion banner shown at " + x + "," + y);
        }

        public static void HideCrossBanner()
        {
            Debug.Log("TT: cross-promotion banner hidden");
        }
    }
}
