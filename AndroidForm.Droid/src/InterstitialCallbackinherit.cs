/*
 * Interstitial load callback. A loaded ad is shown at once on MainActivity.mainActivity, and load
 * failures go only to the base callback.
 */
using Android.App;
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;

namespace AndroidForm.Droid
{
    public class InterstitialCallbackinherit : InterstitialCallback
    {
        public override void OnAdLoaded(InterstitialAd interstitialAd)
        {
            base.OnAdLoaded(interstitialAd);
            interstitialAd.Show(MainActivity.mainActivity);
        }

        public override void OnAdFailedToLoad(LoadAdError p0)
        {
            base.OnAdFailedToLoad(p0);
        }
    }
}
