/*
 * Hosts the main test page of the app and a set of static state and helpers shared with other
 * classes. Most settings are read through LoadingPage.checkDataManager's testUygulamasi, while the
 * offline-use counter kullanim_hakki, the exam flag sinavmod and its timer live here as statics.
 * Constructing the page registers it in StartPage.openPages and publishes its layout through
 * mainLayout. It then adds an ad banner, may prompt for a store update, grants the daily offline
 * allowance through dailyPoint and has UygulamaOlusturucu fill the scroll view. Exam mode is
 * entered with SinavYap and left with SinaviBitir, and while it is on, OnBackPressed refuses to
 * leave.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidForm.SnRutilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using ListView = Xamarin.Forms.ListView;

namespace AndroidForm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecondPage : ContentPage
    {
        /// <summary>
        /// Both are forwarded on every access, so LoadingPage must have set them before any member
        /// of this class reads them.
        /// </summary>
        private static CheckDataManager checkDataManager => LoadingPage.checkDataManager;
        private static Kitaplik kaynakKitaplik => LoadingPage.kaynakKitaplik;

        public static Button logmes;
        public static string youtubeHesabimiz;
        
        private IAdInterstitial interstitialAd;
        
        public static Test_app onceki_test = null;
        
        public static Color Siyah = Color.Black, Kirmizi = Color.Red;

        public static Color sayfaBackgroundRengi = Color.DarkGray;

        public static Color kitapButonRengi = Color.Orange;
        public static Color kitapButonTextRengi = Color.LightBlue;

        public static Color soruNoRenk = Color.Red;
        public static Color soruBackgroundRengi = Color.Orange;
        public static Color soruTextRengi = Color.GhostWhite;

        public static Color s1k_isaretliRengi = Color.Orange;
        public static Color s1k_varsayilanRengi = Color.LightBlue;
        public static Color s1k_cevapTextRengi = Color.GhostWhite;
        public static Color s1k_degerTextRengi = Color.Black;

        public static Color cevabigor_backgroundRengi = Color.LightBlue;
        public static Color cevabigor_textRengi = Color.GhostWhite;

        public static Color istatistikDogruBackgroundRengi = Color.DarkGreen;
        public static Color istatistikDogruTextRengi = Color.YellowGreen;

        public static Color istatistikYanlisBackgroundRengi = Color.DarkCyan;
        public static Color istatistikYanlisTextRengi = Color.Cyan;

        public static Color istatistikNotBackgroundRengi = Color.MediumAquamarine;
        public static Color istatistikNotTextRengi = Color.AntiqueWhite;

        public static Color biziDestekleyinBackgroundRengi = Color.LightBlue;
        public static Color biziDestekleyinTextRengi = Color.GhostWhite;

        public static string developer_id = "0";
        /// <summary>
        /// Expression-bodied members such as this one re-read testUygulamasi on each access, so
        /// later changes to it are seen.
        /// </summary>
        public static int test_cozme_hakki => checkDataManager.testUygulamasi.test_cozme_hakki;
        public static string IBAN_bilgi = "";

        public static bool guncelmi => checkDataManager.testUygulamasi.guncelmi;

        public static string applicationID => checkDataManager.testUygulamasi.AdmobApplicationID;

        public static string customBanners = "1";

        public static bool reklamli => checkDataManager.testUygulamasi.reklamli;
        public static bool internetli => checkDataManager.testUygulamasi.internetli;
        
        /// <summary>
        /// Starting count of offline test uses; dailyPoint and Odullendir add to it.
        /// </summary>
        public static int kullanim_hakki = 5;
        public static int odul_kullanim_hakki => checkDataManager.testUygulamasi.odul_kullanim_hakki;

        public static string tarih => checkDataManager.testUygulamasi.server_date_time;

        public static string s_log_mesaj => checkDataManager.testUygulamasi.log_mesaj;

        /// <summary>
        /// Unlike the =&gt; members, this initializer runs once when the class's statics are first
        /// initialized, so the value is a snapshot and checkDataManager must already be non-null at
        /// that point; the same holds for force_update.
        /// </summary>
        public static string cevabigor_mesaji = checkDataManager.testUygulamasi.cevabigor_mesaji;

        public static bool force_update = checkDataManager.testUygulamasi.force_update;
        /// <summary>
        /// Set by dailyPoint to whether tarih falls on today's date.
        /// </summary>
        private static bool gunlukodulualdi = false;

        public static void Odullendir()
        {
            // The reward amount is re-read from testUygulamasi at call time. With kullanim_hakki
            // at 5 and odul_kullanim_hakki at 2, the count becomes 7, and 7 is stored as
            // kullanim_hakki before saving; test_cozme_hakki keeps the daily bonus.
            int odul = checkDataManager.testUygulamasi.odul_kullanim_hakki;
            kullanim_hakki += odul;
            // DisplayAlert is not awaited, so the saving below proceeds while the alert is still
            // on screen.
            Application.Current.MainPage.DisplayAlert("ÖDÜL", "Ödül olarak |" + odul + "| yeni günlük \"internetsiz test çözme hakkı\" kazandınız! \n" + kullanim_hakki_istatistik(), "X");
            // The count is stored as a string under its own key, and then PreferencesSave is
            // called as well.
            Xamarin.Essentials.Preferences.Set("kullanim_hakki", kullanim_hakki.ToString());
            checkDataManager.PreferencesSave();
        }

        public static string kullanim_hakki_istatistik()
        {
            // When internetli is false the text is empty, so concatenations in the alerts add
            // nothing and dailyPoint's empty check hides its alert.
            if (internetli)
            {
                return "Kalan \"İnternetsiz Kullanım\" Hakkı : " + kullanim_hakki;
            }
            return String.Empty;
        }
        public SecondPage(string title)
        {
            // InitializeComponent must run first, since MainLayout and scroll come from the XAML.
            InitializeComponent();
            interstitialAd = DependencyService.Get<IAdInterstitial>();
            AppInitialized = true;
            StartPage.openPages.Add(this);
            // The static points at the layout of the most recently constructed page, so
            // AddToMainView adds to that page.
            mainLayout = MainLayout;
            siteAyarGuncellemeAl();
            AdBanner adBanner = new AdBanner();
            // The banner is appended after the XAML children, so it sits at the end of the layout.
            MainLayout.Children.Add(adBanner);
            adBanner.Size = AdBanner.Sizes.LargeBanner;

            // if there is internet connection and application not up to date, send request to update on Google Play Store
            if (WebsUtil.BaglantiKontrol() && !guncelmi)
            {
                Action then = async () =>
                {
                    await Launcher.OpenAsync(new Uri("market://details?id=" + AppInfo.PackageName));
                };
                // The action opens this app's own store page using AppInfo.PackageName; the null
                // and the final argument built from force_update are passed through to
                // Alerts_util.
                Alerts_util.AskForAction(then, null, "-->Yeni bir güncelleme tespit edildi<--", "Bildirim", "Güncelle", "Daha Sonra", force_update ? 1 : 0);
            }

            // The daily allowance is granted before UygulamaOlusturucu builds the content from
            // kaynakKitaplik into scroll.
            dailyPoint();
            UygulamaOlusturucu.Olustur(title, this, kaynakKitaplik, scroll);
        }


        public static string Domain => WebsUtil.Domain;
        public static void siteAyarGuncellemeAl()
        {
            if (WebsUtil.BaglantiKontrol() == false)
                return;
        }

        public static StackLayout mainLayout;
        public static void AddToMainView(View v)
        {
            mainLayout.Children.Add(v);
        }

        public static void dailyPoint()
        {
            DateTime lastDateUsed;
            // If tarih does not parse, TryParse leaves lastDateUsed at DateTime.MinValue, which
            // never matches today, so the bonus is treated as not yet received.
            DateTime.TryParse(tarih, out lastDateUsed);
            // Dates are compared as short-date strings in the current culture, so only the day
            // matters: 2 PM and 9 AM of the same day count as equal.
            gunlukodulualdi = lastDateUsed.ToString("d") == DateTime.Now.ToString("d");
            string msg = string.Empty;
            // Nothing in this method changes or shows while internetli is false.
            if (internetli)
            {
                if (WebsUtil.BaglantiKontrol())
                {
                    if (!gunlukodulualdi)
                    {
                        // The daily bonus test_cozme_hakki is added to the count, which
                        // PreferencesSave keeps. With kullanim_hakki at 5 and test_cozme_hakki at 3,
                        // the count becomes 8.
                        kullanim_hakki += test_cozme_hakki;
                        checkDataManager.PreferencesSave();
                        msg = test_cozme_hakki + " yeni günlük \"internetsiz test çözme hakkı\" kazandınız! \n" + kullanim_hakki_istatistik();
                    }
                }
                else
                {
                    // Offline, the message either urges going online for the daily bonus or, if
                    // the bonus was already taken today, shows the remaining count.
                    if (!gunlukodulualdi)
                    {
                        msg = "Bugün uygulamanıza internetsiz giriş yaptınız, hergün \"internetsiz test çözme hakkı\" ödülü kazanmak için uygulamanızı açmadan önce internetinizi açın";
                    }
                    else
                    {
                        msg = kullanim_hakki_istatistik();
                    }
                }
            }
            if (msg != string.Empty)
                Application.Current.MainPage.DisplayAlert("Bildirim", msg, "X");
        }


        public static bool sinavmod = false;
        /// <summary>
        /// Shared countdown used by SinavYap; its finish callback ends the exam through
        /// SinaviBitir.
        /// </summary>
        public static Timer_util sinavTimer = new Timer_util();
        public static void Sil(StackLayout stacklayout, View v)
        {
            if (stacklayout.Children.Contains(v))
            {
                stacklayout.Children.Remove(v);
            }
        }
        /// <summary>
        /// Removing before adding moves an existing view to the end instead of adding it twice; a
        /// view not yet present is just appended.
        /// </summary>
        public static void Ekle(StackLayout stacklayout, View v)
        {
            if (stacklayout.Children.Contains(v))
            {
                stacklayout.Children.Remove(v);
            }
            stacklayout.Children.Add(v);
        }
        /// <summary>
        /// Each view is moved or appended in list order, so the listed views end up last, in that
        /// order; a view listed twice ends at its later position, and an empty list changes
        /// nothing.
        /// </summary>
        public static void Ekle(StackLayout stacklayout, List<View> viewler)
        {
            foreach (var v in viewler)
            {
                if (stacklayout.Children.Contains(v))
                {
                    stacklayout.Children.Remove(v);
                }
                stacklayout.Children.Add(v);
            }
        }

        public static void SinaviBitir()
        {
            // The guard makes a second call a no-op, so the timer's finish callback and a manual
            // end cannot show the result twice.
            if (sinavmod)
            {
                sinavmod = false;
                sinavTimer.isEnabled = sinavmod;
                // With sinavmod now false, the switch is turned back on and re-enabled, and the
                // duration field is cleared and made editable again.
                Kitaplik_app.sc.IsToggled = !sinavmod;
                Kitaplik_app.sc.IsEnabled = !sinavmod;
                Kitaplik_app.SinavSure.Text = string.Empty;
                Kitaplik_app.SinavSure.IsReadOnly = sinavmod;

                // Result values are read from Kitaplik_app's statics as they stand at this moment.
                Application.Current.MainPage.DisplayAlert("SINAV SONUCU", "NOT                 : " + Kitaplik_app.not_puan +" "+Kitaplik_app.ovgu+
                    "\nDoğru Sayısı        : " + Kitaplik_app.dogru_sayisi +
                    "\nYanlış Sayısı       : " + Kitaplik_app.yanlis_sayisi +
                    "\nDoğru Soru No'ları  : " + Kitaplik_app.dogru_sorular +
                    "\nYanlış Soru No'ları : " + Kitaplik_app.yanlis_sorular + "\n", "X");
            }
        }

        /// <summary>
        /// Only minute is passed on; the call does nothing while an exam is already running.
        /// </summary>
        public static void SinavYap(int hour,int minute)
        {
            if (!sinavmod)
            {
                SinavYap(minute);
            }
        }
        public static void SinavYap(int minute)
        {
            if (!sinavmod)
            {
                sinavmod = true;
                // The switch is turned off and locked, and the duration field is made read-only
                // for the length of the exam.
                Kitaplik_app.sc.IsToggled = !sinavmod;
                Kitaplik_app.sc.IsEnabled = !sinavmod;
                Kitaplik_app.SinavSure.IsReadOnly = sinavmod;
                sinavTimer.isEnabled = sinavmod;
                int saniyeSure = Timer_util.MinuteToSeconds(minute);
                // The first callback writes the remaining sinavTimer.count as hours, minutes and
                // seconds into SinavSure; the second ends the exam when the countdown completes.
                sinavTimer.StartCountDown(saniyeSure, () => { Kitaplik_app.SinavSure.Text = Timer_util.SecondsTo_HourMinuteSeconds(sinavTimer.count); }, () => { SinaviBitir(); });
            }
        }


        public void ReklamGoster()
        {
            // Nothing is shown when ads are off or when DependencyService found no IAdInterstitial
            // implementation.
            if (!reklamli)
                return;
            if (interstitialAd != null)
                interstitialAd.ShowAd();
        }

        public static async Task<bool> OnBackPressed()
        {
            // Runs on the main thread because it touches the UI; the result is true in both
            // branches, so the back press is always reported as handled.
            return await Device.InvokeOnMainThreadAsync(async () =>
            {
                if (sinavmod == false)
                {
                    if (Kitaplik_app.Current != null)
                    {
                        // Outside an exam, back returns to the books page when a Kitaplik_app
                        // instance exists.
                        Kitaplik_app.Current.TestAccessories_Show(SayfaTipi.KitaplarSayfasi);
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("ÇIKIŞ REDDEDİLDİ", "Lütfen önce \"Sınavı Bitir\" düğmesine basarak sınavı durdurun", "X");
                }
                return true;
            });
        }


        public static bool AppInitialized = false;


        public void ReklamsizKullanimSor()
        {
            // The prompt is posted to the main thread, and the method returns at once without
            // waiting for the answer.
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool answer = await this.DisplayAlert("MESAJ", "Tüm test uygulamalarımızda reklamları kaldırmak ve sınırsız internetsiz kullanmak için yeni uygulamamızı görmek ister misiniz?", "Evet", "Hayır");
                if (answer)
                {
                    // A yes answer opens a separate store listing rather than this app's own page.
                    await Launcher.OpenAsync(new Uri("market://details?id=com.example.Sinif6Test_reklamsiz"));
                }
            });
        }
    }
}
