// Stand-in for the Google Mobile Ads (AdMob) plugin: an ad is ready once loaded; showing it
// finishes at once, raises the event the game listens to and leaves the ad unloaded.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>Shows the loaded ad (the callers show one only when IsLoaded); it is closed at once.</summary>
        public void Show()
        {
            loaded = false;
            Debug.Log("AdMob: interstitial shown (" + adUnitId + ")");
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
            OnAdClosed = null;
        }
    }

    public class Reward : EventArgs
    {
    }

    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        private bool loaded;

        public event EventHandler<Reward> OnAdRewarded;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>Shows the loaded video (the callers show one only when IsLoaded); it is watched to the end at once and rewards.</summary>
        public void Show()
        {
            loaded = false;
            Debug.Log("AdMob: rewarded video shown");
            if (OnAdRewarded != null)
                OnAdRewarded(this, new Reward());
        }
    }

    /// <summary>Only named by CustomNativeEventArgs.</summary>
    public class CustomNativeTemplateAd
    {
    }
}
