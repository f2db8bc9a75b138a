// Stand-in for Google Mobile Ads' GoogleMobileAds.Api (AdRequest, AdSize, AdPosition, BannerView, InterstitialAd): ads load at once, showing one changes nothing.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) => OnAdLoaded?.Invoke(this, EventArgs.Empty);
        public void Hide() { }
    }

    public class InterstitialAd
    {
        bool loaded;

#pragma warning disable CS0067 // the code subscribes; closing an ad never happens here
        public event EventHandler<EventArgs> OnAdClosed;
#pragma warning restore CS0067

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;
        /// <summary>
        /// Shows nothing and never raises OnAdClosed, unlike Google Mobile Ads, which displays the
        /// ad and raises OnAdClosed once it is closed.
        /// </summary>
        public void Show() { }
        public void Destroy() => loaded = false;
    }
}
