// Stand-in for the mobile ads service (GoogleMobileAds), which is not rebuilt: an ad loads while
// the device is online, and showing a loaded ad reports it and ends at once (a rewarded video
// rewards, then closes). ICustomInAppPurchase and PurchaseResolutionType are what the game's
// Android purchase bridge implements.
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

    public enum AdSize { Banner, SmartBanner }

    public enum AdPosition { Top, Bottom }

    public class Reward : EventArgs
    {
    }

    public class Ad
    {
        readonly string m_Kind;
        bool m_Loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        protected Ad(string kind)
        {
            m_Kind = kind;
        }

        protected void Load(string adUnitId)
        {
            // Whether the ad loads is decided at once from network reachability, and OnAdLoaded
            // fires before LoadAd returns; the real SDK loads over the network and raises its
            // loaded or failed event later.
            m_Loaded = Application.internetReachability != NetworkReachability.NotReachable;
            Engine.Log("[ads] " + m_Kind + " " + adUnitId + (m_Loaded ? " loaded" : " failed to load: no network"));
            if (m_Loaded && OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return m_Loaded;
        }

        public void Show()
        {
            if (!m_Loaded)
                return;
            m_Loaded = false;
            Engine.Log("[ads] " + m_Kind + " shown");
            Shown();
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }

        protected virtual void Shown()
        {
        }
    }

    public class BannerView : Ad
    {
        readonly string m_Id;

        /// <summary>
        /// Size and position are ignored, unlike the real BannerView, which uses them to size and
        /// place the banner.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base("banner")
        {
            m_Id = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load(m_Id);
        }
    }

    public class InterstitialAd : Ad
    {
        readonly string m_Id;

        public InterstitialAd(string adUnitId) : base("interstitial")
        {
            m_Id = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load(m_Id);
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;

        RewardBasedVideoAd() : base("rewarded video")
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load(adUnitId);
        }

        protected override void Shown()
        {
            if (OnAdRewarded != null)
                OnAdRewarded(this, new Reward());
        }
    }

    public interface ICustomInAppPurchase
    {
        string ProductId { get; }
        void RecordResolution(PurchaseResolutionType resolution);
    }

    // Numbered as the Java side's resolution constants.
    public enum PurchaseResolutionType
    {
        Failure = 0,
        Success = 1,
        Canceled = 2,
        InvalidProduct = 3
    }
}
