/*
 * Drives a sign-in and sign-up screen that switches between XAML views and talks to a web service
 * through WebsUtil.SendParameter, parsing each reply with Converter.AttrToDictionary and branching
 * on its Result and Result_MSG keys. Any sign-in that does not fail starts a polling loop on the
 * main thread, which resends the credentials and keeps the signed-in view in step with each reply.
 * The fields timerSet and timerNo are shared by that loop and later sign-ins, so a new sign-in
 * stops the earlier loop. Sign-up copies its credentials into the sign-in entries and reuses
 * Signin_Clicked. The forgot-password and premium buttons build Entry dictionaries and navigate to
 * a FormPage through LoadingPage.SetNavigationPage.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AndroidForm.SnRutilities;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace AndroidForm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Holds the latest worker that starts a polling loop; a new sign-in replaces it without
        /// waiting for the old one.
        /// </summary>
        Thread thread;
        /// <summary>
        /// True while a polling loop is meant to run; EndUpdateSigninTimer clears it.
        /// </summary>
        bool timerSet = false;
        /// <summary>
        /// Generation counter: each loop keeps the value it started with and stops once this
        /// changes, so only the newest loop keeps polling.
        /// </summary>
        int timerNo = 0;

        public LoginPage() {
            InitializeComponent();
        }

        private void DontSignup_continue_Clicked(System.Object sender, System.EventArgs e)
        {
            // Both forms are hidden, and signed_in_view is left as it is.
            Device.BeginInvokeOnMainThread(() => {

                sign_up_view.IsVisible = false;
                sign_in_view.IsVisible = false;

            });
        }

        private void Signup_direct_Clicked(object sender, EventArgs e)
        {
            // The other form is hidden first, so after either switch only one form is visible.
            sign_in_view.IsVisible = false;
            sign_up_view.IsVisible = true;
        }
        private void Signin_direct_Clicked(object sender, EventArgs e)
        {
            sign_up_view.IsVisible = false;
            sign_in_view.IsVisible = true;
        }

        private void Signin_Clicked(object sender, EventArgs e)
        {

            // Posted to the main thread so the Entry reads, alerts and IsVisible changes happen
            // there; the awaits release the thread while the request is pending.
            Device.BeginInvokeOnMainThread(async () => {

                // EscapeDataString percent-encodes each value, so an & or = typed by the user
                // cannot split the query: a password a&b is sent as a%26b.
                string requestString = $"kullanici_adi={Uri.EscapeDataString(giris_kullanici_adi.Text)}&sifre={Uri.EscapeDataString(giris_sifre.Text)}";
                Dictionary<string, string> attributes = Converter.AttrToDictionary(await WebsUtil.SendParameter("signin", requestString));
                // A reply with no email key, as a failed sign-in gives, keeps the email there is.
                LoadingPage.email = attributes.GetValueOrDefault("email", LoadingPage.email);

                // TryGetValue leaves Result null when the key is absent, and null matches neither
                // branch below.
                string Result; attributes.TryGetValue("Result", out Result);
                string Result_MSG; attributes.TryGetValue("Result_MSG", out Result_MSG);
                attributes.Clear();

                // Only FAILED returns early. SUCCESS and any other value, null included, fall
                // through to set the views and restart polling; with a result other than SUCCESS
                // the sign-in form stays shown while the loop keeps retrying the same credentials.
                if (Result == "SUCCESS") {
                    await App.Current.MainPage.DisplayAlert("GİRİŞ BAŞARILI", Result_MSG, "X");
                } else if (Result == "FAILED") {
                    await App.Current.MainPage.DisplayAlert("GİRİŞ BAŞARISIZ", Result_MSG, "X");
                    return;
                }

                sign_in_view.IsVisible = Result != "SUCCESS";
                signed_in_view.IsVisible = Result == "SUCCESS";

                // Ending first increments timerNo, so a loop from an earlier sign-in exits at its
                // next check rather than polling alongside the new one.
                EndUpdateSigninTimer();
                // UpdateSigninTimer sets timerSet and posts its loop to the main thread, and then
                // the thread itself returns. The loop ends at the next EndUpdateSigninTimer.
                thread = new Thread(() => UpdateSigninTimer(10));
                thread.Start();

            });

        }

        /// <summary>
        /// Example: a loop that started with no = 3 sees timerNo become 4. It finishes its current
        /// pass, including one more view update and delay, and then leaves the while.
        /// </summary>
        private void EndUpdateSigninTimer() {
            timerSet = false;
            timerNo++;
        }
        /// <summary>
        /// once_per_second is multiplied by 1000 for Task.Delay, so the 10 passed by Signin_Clicked
        /// waits 10000 ms between requests.
        /// </summary>
        private void UpdateSigninTimer(int once_per_second)
        {

            timerSet = true;
            // Taken before the loop is posted, so the loop compares against the generation that
            // was current when this worker ran.
            int no = timerNo;

            Device.BeginInvokeOnMainThread(async () => {

                // The loop runs on the main thread, so reading the Entry text and setting
                // IsVisible here need no further marshalling. A later EndUpdateSigninTimer ends
                // it even when a new loop has set timerSet again.
                while (timerSet && no == timerNo) {

                string requestString = $"kullanici_adi={Uri.EscapeDataString(giris_kullanici_adi.Text)}&sifre={Uri.EscapeDataString(giris_sifre.Text)}";
                Dictionary<string, string> attributes = Converter.AttrToDictionary(await WebsUtil.SendParameter("signin", requestString));

                string Result; attributes.TryGetValue("Result", out Result);
                
                sign_in_view.IsVisible = Result != "SUCCESS";
                signed_in_view.IsVisible = Result == "SUCCESS";
                attributes.Clear();

                // The delay comes after the view update, so the first request goes out at once,
                // right after the one Signin_Clicked already made.
                await Task.Delay(once_per_second * 1000);

                }
            });
        }


        /// <summary>
        /// Read-only pass-through to LoadingPage.status; nothing on this page sets it.
        /// </summary>
        public Status Status
        {
            get { return LoadingPage.status; }
        }

        private void Signup_Clicked(object sender, EventArgs e)
        {

            Device.BeginInvokeOnMainThread(async () => {

                // Uses the same encoding as sign-in, with the email added as a third field.
                string requestString = $"kullanici_adi={Uri.EscapeDataString(kayit_kullanici_adi.Text)}&sifre={Uri.EscapeDataString(kayit_sifre.Text)}&email={Uri.EscapeDataString(kayit_email.Text)}";
                Dictionary<string, string> attributes = Converter.AttrToDictionary(await WebsUtil.SendParameter("signup", requestString));
                
                string Result;  attributes.TryGetValue("Result", out Result);
                string Result_MSG;  attributes.TryGetValue("Result_MSG", out Result_MSG);

                // As in sign-in, only FAILED stops here; SUCCESS and any other result go on to the
                // automatic sign-in.
                if (Result == "SUCCESS") {
                    await App.Current.MainPage.DisplayAlert("KAYIT BAŞARILI", Result_MSG, "X");
                } else if (Result == "FAILED") {
                    await App.Current.MainPage.DisplayAlert("KAYIT BAŞARISIZ", Result_MSG, "X");
                    return;
                }

                await App.Current.MainPage.DisplayAlert("İŞLEM", "Kayıt olduğunuz hesaba giriş yapılıyor", "DEVAM");
                // The copy is needed because Signin_Clicked and the polling loop read
                // giris_kullanici_adi and giris_sifre, not the sign-up fields.
                giris_kullanici_adi.Text = kayit_kullanici_adi.Text;
                giris_sifre.Text = kayit_sifre.Text;
                // Called directly with a null sender. It posts its own main-thread action, so its
                // request runs after this action has returned.
                Signin_Clicked(null, new EventArgs());

            });

        }

        /// <summary>
        /// Posts the label update to the main thread, so code on a worker thread can call it.
        /// </summary>
        void Print(string text) {
            Device.BeginInvokeOnMainThread(() => {
                PrintLabel.Text = text;
            });
        }

        void Signin_Forgot_Pass_Clicked(System.Object sender, System.EventArgs e)
        {

            Device.BeginInvokeOnMainThread(() => {

                // One label and one entry keyed kindofuserdat, starting empty, go to FormPage with
                // GET among its arguments.
                string[] labels = {
                    "Kullanıcı Adı veya Email Adresiniz"
                };

                Dictionary<string, Entry> entries_dict = new Dictionary<string, Entry>() {
                    { "kindofuserdat", new Entry() { Text = "" } }
                };

                LoadingPage.SetNavigationPage(new FormPage("forgot_pass", "", "", entries_dict, labels, "Şifre Değiştirme Formu", "İŞLEM BAŞARILI", "GET", "Gönder"));

            });

        }

        /// <summary>
        /// Being async void, it returns to its caller at the first await, and any exception from
        /// the request reaches no caller.
        /// </summary>
        private async void SatinAlPremium_Clicked(object sender, EventArgs e)
        {
            // KULLANICI MAIL, ADSOYAD VB.
            // PREMIUM SATIN ALMA TALEBİ

            string[] labels = {
                "Adınız",
                "Soyadınız",
                "Banka IBAN No'nuz"
            };

            // The first four entries are hidden and pass the action, the credentials and the email
            // along with the form. Only the last three use labels, indexed 0 to 2; they come
            // prefilled, and the user can overwrite them.
            Dictionary<string, Entry> entries_dict = new Dictionary<string, Entry>() {
                { "useraction", new Entry() { Text = "PremiumSatinAlmaTalebi", IsVisible = false,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                } },
                { "kullanici_adi", new Entry() { Text = giris_kullanici_adi.Text, IsVisible = false,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                } },
                { "sifre", new Entry() { Text = giris_sifre.Text, IsVisible = false,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                } },
                { "email", new Entry() { Text = LoadingPage.email, IsVisible = false,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                } },
                { "musteri_adi", new Entry() { Placeholder=labels[0], Text = "Syrozo",
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                } },
                { "musteri_soyadi", new Entry() { Placeholder=labels[1], Text = "Lanmelia",
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                } },
                { "musteri_IBAN", new Entry() { Placeholder=labels[2], Text = "TR00 0000 0000 0000 0000 0000 00",
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                } }
            };

            // uri_path goes only to FormPage; the request below is sent through SendParameter
            // without it.
            string uri_path = "MobileAppData/TestUygulamalari/Check-Data.php";
            string IBAN_msg = "Talebiniz bize ulaştı. Hesabınızı aktifleştirmemiz için lütfen aşağıdaki IBAN No'muza 3 iş günü içinde ödeme yapın.\n" +
                " IBAN (Enpara) : TR00 0000 0000 0000 0000 0000 00";

            // The request uses the action name stored in the useraction entry. It is awaited, so
            // the form page opens only after the reply arrives.
            string requestString = $"check=talep_data&kullanici_adi={Uri.EscapeDataString(giris_kullanici_adi.Text)}";
            var attr = Converter.AttrToDictionary(await WebsUtil.SendParameter(entries_dict["useraction"].Text, requestString));
            attr.Clear();

            // SetDetailsView is called on the new FormPage with the purchase terms text, and its
            // return value is what SetNavigationPage receives.
            LoadingPage.SetNavigationPage(new FormPage(entries_dict["useraction"].Text, "", uri_path, entries_dict, labels, 
                "Premium (Reklamsız Kullanım) Satın Alma Talebi Formu",
                IBAN_msg,
                "POST", "Gönder").SetDetailsView(
                "Satın Alma Sözleşmesi",
                "\r\n" +
                "                * Reklamları 1 sene boyunca kaldırma ücreti : Vergiler dahil 150₺'dir\r\n" +
                "                * Kullanıcılarımız kesinlikle mağdur edilmemeye çalışılacaktır\r\n" +
                "                * Kullanıcılarımıza satın aldıkları hizmet boyunca 7/24 geliştirici email hesabımız üzerinden destek sağlanacaktır\r\n" +
                "                * Bir kullanıcımızın herhangi bir ürün satın aldıktan sonra IBAN NO üzerinden eksik veya yarım ödeme yapması durumundaki sorumluluğu kendisine aittir. Ücret iadesi sağlanamaz ancak ücretin üzeri tamamlanarak sağladığımız hizmetlerden faydalanılabilir.\r\n" +
                "                * Alınan hizmetlerin süresi 1 Eğitim Öğretim Yılı (Örneğin: 2021 Eylül başı - 2022 Haziran sonu) kadardır.\r\n" +
                "                * Kullanıcımız bir ürün satın aldıktan sonra ve ödeme elimize ulaştıktan sonra en erken 24 Saat, en geç 72 Saat içinde hizmet almaya başlayacaktır.\r\n" +
                "                "
            ));
        }
    }
}
