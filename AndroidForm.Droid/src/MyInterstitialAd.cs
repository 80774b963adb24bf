/*
 * DependencyService implementation of IAdInterstitial. ShowAd starts loading an interstitial on
 * MainActivity.mainActivity, and InterstitialCallbackinherit shows it once loaded.
 */
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;
using AndroidForm.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(MyInterstitialAd))]
namespace AndroidForm.Droid
{
    public class MyInterstitialAd : IAdInterstitial
    {
        public void ShowAd()
        {
            InterstitialAd.Load(MainActivity.mainActivity, "YOUR_INTERSTITIAL_AD_UNIT_ID", new AdRequest.Builder().Build(), new InterstitialCallbackinherit());
        }
    }
}
