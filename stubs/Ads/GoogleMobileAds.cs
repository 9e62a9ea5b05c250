// Stand-in for the Google Mobile Ads SDK: banner and interstitial ads that load while online.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs { }

    // Loading answers on a later frame: loaded while Engine.Online, failed otherwise.
    public abstract class AdBase
    {
        protected readonly string adUnitId;
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        protected AdBase(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            bool online = Engine.Online;
            Engine.NextFrame(() =>
            {
                loaded = online;
                if (online) { if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty); }
                else if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs());
            });
        }

        public bool IsLoaded() { return loaded; }
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId) : base(adUnitId) { }

        // An interstitial shows once per load.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            // Only logs here; the real InterstitialAd displays a full-screen ad.
            Debug.Log("InterstitialAd.Show: " + adUnitId);
        }
    }

    public class BannerView : AdBase
    {
        /// <summary>
        /// Size and position are ignored here; the real BannerView shows a banner of that size at
        /// that position.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position) : base(adUnitId) { }

        public void Destroy() { Debug.Log("BannerView.Destroy: " + adUnitId); }
    }
}
