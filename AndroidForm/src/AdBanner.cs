using Xamarin.Forms;

namespace AndroidForm
{
    /// <summary>
    /// A banner ad; each platform's renderer shows it at the standard ad size nearest to Size.
    /// </summary>
    public class AdBanner : View
    {
        public enum Sizes
        {
            Banner320x50,
            Banner320x100,
            Banner300x250,
            Banner468x60,
            Banner728x90,
            LargeBanner = Banner320x100
        }

        public Sizes Size { get; set; }
    }
}
