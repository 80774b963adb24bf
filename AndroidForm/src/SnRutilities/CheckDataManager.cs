using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace AndroidForm.SnRutilities
{
    /// <summary>
    /// The app's check record as the server sends it; server_date_time is the day of the last
    /// PreferencesSave, which the device keeps.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class TestUygulamasi
    {
        public int test_cozme_hakki = 0;
        public bool guncelmi = true;
        public string AdmobApplicationID = "";
        public bool reklamli = false;
        public bool internetli = false;
        public int odul_kullanim_hakki = 0;
        public string server_date_time = "";
        public string log_mesaj = "";
        public string cevabigor_mesaji = "";
        public bool force_update = false;
    }

    public class CheckDataManager
    {
        public static bool isDownloading = false;

        public string loadData = "";

        public TestUygulamasi testUygulamasi = new TestUygulamasi();

        string kayitAnahtari { get { return "check_" + WebsUtil.AppName; } }
        string veriAnahtari { get { return "data_" + WebsUtil.AppName; } }

        public Task<bool> LoadAppStream(Action bitti)
        {
            return Yukle(bitti, () => WebsUtil.GetStreamAsync(WebsUtil.veriYolu + Uri.EscapeDataString(WebsUtil.AppName) + ".json", 60,
                ilerleme => LoadingPage.UpdateProgressString("İndiriliyor", ilerleme)));
        }

        public Task<bool> LoadAppURL(Action bitti)
        {
            return Yukle(bitti, () => WebsUtil.GetHtmlAsync(WebsUtil.veriYolu + Uri.EscapeDataString(WebsUtil.AppName) + ".json", 60));
        }

        /// <summary>
        /// Online, the record and the book are fetched and kept for an offline start; offline, or
        /// when a fetch fails, the kept ones are used. False when there is nothing to use.
        /// </summary>
        async Task<bool> Yukle(Action bitti, Func<Task<string>> indir)
        {
            isDownloading = true;
            try
            {
                LoadingPage.UpdateProgressString("Yükleniyor", 0);
                TestUygulamasi kayitli = JsonConvert.DeserializeObject<TestUygulamasi>(Preferences.Get(kayitAnahtari, ""));
                string kayit = await WebsUtil.GetHtmlAsync(WebsUtil.islemYolu + "?check=app_data&app=" + Uri.EscapeDataString(WebsUtil.AppName), 10);
                string veri = kayit == "" ? "" : await indir();
                TestUygulamasi yeni = veri == "" ? null : JsonConvert.DeserializeObject<TestUygulamasi>(kayit);
                if (yeni != null)
                {
                    yeni.server_date_time = kayitli?.server_date_time ?? "";
                    Preferences.Set(kayitAnahtari, JsonConvert.SerializeObject(yeni));
                    Preferences.Set(veriAnahtari, veri);
                }
                else
                {
                    yeni = kayitli;
                    veri = Preferences.Get(veriAnahtari, "");
                }
                if (yeni == null || veri == "") return false;

                testUygulamasi = yeni;
                loadData = veri;
                int kullanim_hakki;
                if (int.TryParse(Preferences.Get("kullanim_hakki", ""), out kullanim_hakki))
                    SecondPage.kullanim_hakki = kullanim_hakki;
                bitti?.Invoke();
                return true;
            }
            finally
            {
                isDownloading = false;
            }
        }

        /// <summary>
        /// Keeps the record with today's date, so that the daily bonus is not given again today,
        /// and the offline allowance.
        /// </summary>
        public void PreferencesSave()
        {
            testUygulamasi.server_date_time = DateTime.Now.ToString();
            Preferences.Set(kayitAnahtari, JsonConvert.SerializeObject(testUygulamasi));
            Preferences.Set("kullanim_hakki", SecondPage.kullanim_hakki.ToString());
        }
    }
}
