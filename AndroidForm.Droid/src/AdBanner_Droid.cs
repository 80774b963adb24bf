/*
 * Android renderer for the shared AdBanner element. When an element first attaches, it builds a
 * Google Mobile Ads AdView, maps the element's Size to an AdSize, sets the ad unit id, starts an
 * ad request and installs the view as the native control.
 */
using Android.Content;
using Android.Gms.Ads;
using AndroidForm;
using AndroidForm.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(AdBanner), typeof(AdBanner_Droid))]
namespace AndroidForm.Droid
{
    public class AdBanner_Droid : ViewRenderer
    {
        private Context context;
        public AdBanner_Droid(Context _context) : base(_context)
        {
            context = _context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);

            // The AdView is built only when OldElement is null, which is the first time an element
            // attaches, so Size is read only at that moment.
            if (e.OldElement == null)
            {
                var adView = new AdView(context);
                // The cast holds because the ExportRenderer attribute binds this renderer to
                // AdBanner. Any Size value not listed falls back to the 320x50 Banner.
                switch (((AdBanner)Element).Size)
                {
                    case AdBanner.Sizes.Banner320x50:
                        adView.AdSize = AdSize.Banner;
                        break;
                    case AdBanner.Sizes.Banner320x100:
                        adView.AdSize = AdSize.LargeBanner;
                        break;
                    case AdBanner.Sizes.Banner300x250:
                        adView.AdSize = AdSize.MediumRectangle;
                        break;
                    case AdBanner.Sizes.Banner468x60:
                        adView.AdSize = AdSize.FullBanner;
                        break;
                    case AdBanner.Sizes.Banner728x90:
                        adView.AdSize = AdSize.Leaderboard;
                        break;
                    default:
                        adView.AdSize = AdSize.Banner;
                        break;
                }
                adView.AdUnitId = "YOUR_BANNER_AD_UNIT_ID";
                var requestbuilder = new AdRequest.Builder();
                adView.LoadAd(requestbuilder.Build());
                SetNativeControl(adView);
            }
        }
    }
}
