/*
 * Builds one book's button. Tapping it lists the book's tests by topic name; choosing one records
 * the book number, builds a Test_app from that test and switches the library to the test page.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace AndroidForm
{
    /// <summary>
    /// A book in the books grid; a tap offers its tests and opens the chosen one.
    /// </summary>
    public class TestKitabi_app
    {
        public Button kitapcik;
        public Test_app test = null;
        public string soruTip;

        public TestKitabi_app(int no, Kitaplik_app kt, int tk_no, string dersAdi, string soruTip, List<Test> testler, int testSayisi)
        {
            this.soruTip = soruTip;
            kitapcik = new Button()
            {
                BackgroundColor = SecondPage.kitapButonRengi,
                TextColor = SecondPage.kitapButonTextRengi,
                Text = dersAdi,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = 5,
                WidthRequest = 100,
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            kitapcik.Clicked += async (s, e) =>
            {
                // Cancelling gives back the cancel text or null. When neither matches a topic,
                // Find returns null and nothing changes.
                string konuAdi = await Application.Current.MainPage.DisplayActionSheet(dersAdi, "İptal", null, testler.Select(t => t.konuAdi).ToArray());
                // If two tests share a topic name, Find always returns the first of them.
                Test secilen = testler.Find(t => t.konuAdi == konuAdi);
                if (secilen == null) return;
                Kitaplik_app.suankiTestKitabiNo = no;
                // The field is replaced on each choice, so the earlier Test_app and its answer
                // lists are no longer held by this book.
                test = new Test_app(secilen, soruTip);
                // A test always opens on its first page.
                kt.sayfaDongusuVerisi.Sifirla();
                kt.TestAccessories_Show(SayfaTipi.TestSayfasi);
            };
        }
    }
}
