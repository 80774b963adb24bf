// Stand-in for Google Mobile Ads (Android.Gms.Ads), which cannot be had here: an AdView records its
// size, unit id and request; an interstitial load reports loaded on the main thread, and Show
// puts the ad on the screen until the phone's user closes it.
using System;
using Android.Content;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        public static bool IsInitialized { get; private set; }

        public static void Initialize(Context context)
        {
            IsInitialized = true;
        }
    }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize LargeBanner = new AdSize(320, 100);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        public static readonly AdSize FullBanner = new AdSize(468, 60);
        public static readonly AdSize Leaderboard = new AdSize(728, 90);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        public override string ToString()
        {
            return Width + "x" + Height;
        }
    }

    public sealed class AdRequest
    {
        public sealed class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public sealed class LoadAdError
    {
    }

    public class AdView : Android.Views.View
    {
        public AdView(Context context) : base(context)
        {
        }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }
        public AdRequest Request { get; private set; }

        /// <summary>As the SDK does, refuses to load before the size and the unit id are set.</summary>
        public void LoadAd(AdRequest request)
        {
            if (AdSize == null || string.IsNullOrEmpty(AdUnitId))
                throw new InvalidOperationException("The ad size and ad unit ID must be set before loadAd is called.");
            Request = request;
        }
    }
}

namespace Android.Gms.Ads.Interstitial
{
    public abstract class InterstitialCallback
    {
        public virtual void OnAdLoaded(InterstitialAd interstitialAd)
        {
        }

        public virtual void OnAdFailedToLoad(LoadAdError p0)
        {
        }
    }

    public sealed class InterstitialAd
    {
        InterstitialAd(string adUnitId)
        {
            AdUnitId = adUnitId;
        }

        /// <summary>The interstitial covering the screen, null when none; the phone closes it.</summary>
        public static InterstitialAd OnScreen { get; set; }

        public string AdUnitId { get; }

        public static void Load(Context context, string adUnitId, AdRequest request, InterstitialCallback callback)
        {
            Android.OS.Looper.MainLooper.Post(() => callback.OnAdLoaded(new InterstitialAd(adUnitId)));
        }

        public void Show(Android.App.Activity activity)
        {
            OnScreen = this;
        }
    }
}
