// Stand-in for Google Mobile Ads (an ad service): banners print when shown, hidden and
// destroyed; an interstitial raises OnAdLoaded when loaded and prints when shown.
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

    public enum AdPosition { Top, Bottom }

    public class BannerView
    {
        AdPosition position;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.position = position; }
        public void LoadAd(AdRequest request) { Engine.print("ad banner shown at the " + position.ToString().ToLower()); }
        public void Show() { Engine.print("ad banner shown"); }
        public void Hide() { Engine.print("ad banner hidden"); }
        public void Destroy() { Engine.print("ad banner destroyed"); }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty); }
        public void Show() { Engine.print("ad interstitial shown"); }
    }
}
