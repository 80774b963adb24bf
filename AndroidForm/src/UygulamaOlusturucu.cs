using Xamarin.Forms;

namespace AndroidForm
{
    public static class UygulamaOlusturucu
    {
        public static Kitaplik kaynakKitaplik;

        /// <summary>
        /// Choices a question shows; at most five, one per letter from A to E.
        /// </summary>
        public static int s1k_sayisi = 5;

        public static void Olustur(string baslik, SecondPage anasayfa, Kitaplik kitaplik, ScrollView scroll)
        {
            kaynakKitaplik = kitaplik;
            new Kitaplik_app(anasayfa, scroll, baslik, Kitaplik_app.enfGoster);
        }
    }
}
