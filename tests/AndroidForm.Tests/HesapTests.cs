/*
 * Drives the account forms and the book-list page by calling the app's own navigation after a
 * normal start: LoginPage through LoadingPage.SetNavigationPage, and StartPage as
 * Application.Current.MainPage. The WebServer in the test process records users and premium
 * requests for checks after the stage exits. Stages that change the server while the app runs make
 * their own in the app process with OwnServer. Form fields are found by their Entry's properties
 * through LineOf and typed into by line number.
 */
using System.Linq;
using System.Threading;
using AndroidForm.SnRutilities;
using Server;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace AndroidForm.Tests
{
    /// <summary>Accounts, forms and the book-list page, each opened by the code's own call.</summary>
    public class HesapTests
    {
        /// <summary>
        /// Label of the button that shows only while signed in.
        /// </summary>
        const string Premium = "Premium (Reklamsız Kullanım) Satın Al";
        const string SignUpView = "Bir hesabınız yok mu? Kayıt olmak için tıklayın";
        const string NamePlaceholder = "Buraya bir kullanıcı adı girin";
        const string PasswordPlaceholder = "Buraya bir şifre girin";
        /// <summary>
        /// Password of the account that OwnServer creates.
        /// </summary>
        const string Password = "parola+1";

        /// <summary>
        /// With no server given, one is made here and disposed after the stage; with a server
        /// given, the using covers null, so the caller keeps it.
        /// </summary>
        static void Run(string stage, WebServer server = null, string data = null)
        {
            using (server == null ? server = new WebServer() : null)
                Cihaz.Run(typeof(HesapTests), stage, server, data ?? Cihaz.NewDataFolder());
        }

        /// <summary>A server of the stage's own, for stages that change it while the app runs.</summary>
        static WebServer OwnServer()
        {
            var server = new WebServer();
            // Points the app's requests at this server, which lives in the stage process; each
            // stage calls this before starting the phone.
            WebsUtil.Domain = server.Url;
            server.Users.Add(new User { Name = "veli", Password = Password, Email = "veli@example.com" });
            return server;
        }

        static Phone.Phone OpenLogin(string data)
        {
            Phone.Phone phone = Ekran.Start(data);
            phone.OnBooks();
            OpenLogin(phone);
            return phone;
        }

        static void OpenLogin(Phone.Phone phone)
        {
            // Runs on the main thread; the form is ready once its sign-in button shows.
            phone.OnMain(() => LoadingPage.SetNavigationPage(new LoginPage()));
            phone.See("[Giriş Yap]");
        }

        static void SignIn(Phone.Phone phone, string name, string password)
        {
            // The name field is the first plain Entry and the password field the first password
            // Entry.
            phone.Type(phone.LineOf(l => l.Target is Entry e && !e.IsPassword), name);
            phone.Type(phone.LineOf(l => l.Target is Entry e && e.IsPassword), password);
            phone.Tap("Giriş Yap");
        }

        static void SignUp(Phone.Phone phone, string name, string password, string email)
        {
            // The email Entry is found by the '@' already in its text, so the name field must be
            // one without an '@'.
            phone.Type(phone.LineOf(l => l.Target is Entry e && !e.IsPassword && e.Text != "@" && !e.Text.Contains('@')), name);
            phone.Type(phone.LineOf(l => l.Target is Entry e && e.IsPassword), password);
            phone.Type(phone.LineOf(l => l.Target is Entry e && e.Text.Contains('@')), email);
            phone.Tap("Kaydol");
        }

        [Fact]
        public void SignUp_MakesTheAccountAndSignsIn_TakenOrEmptyNamesFail()
        {
            using var server = new WebServer();
            Run(nameof(SignUpStage), server);
            // Only the two successful sign-ups were stored; the taken name and the empty name
            // added nothing.
            Assert.Equal(new[] { "ayse", "fatma" }, server.Users.Select(u => u.Name));
        }

        static void SignUpStage(string data)
        {
            using var phone = OpenLogin(data);
            phone.Tap(SignUpView);
            SignUp(phone, "ayse", "gizli", "ayse+okul@example.com");
            Assert.Contains("Hesabınız oluşturuldu", phone.Alert("KAYIT BAŞARILI"));
            phone.Tap("X");
            // A successful sign-up is followed by a step confirmed with DEVAM, then by a sign-in.
            phone.Alert("İŞLEM");
            phone.Tap("DEVAM");
            phone.Alert("GİRİŞ BAŞARILI");
            phone.Tap("X");
            phone.See("[" + Premium + "]");
            // The signed-in account's email is kept in a static of the app process.
            Assert.Equal("ayse+okul@example.com", LoadingPage.email);
            // The form still holds ayse's fields, so the name is now taken.
            phone.Tap("Kaydol");
            Assert.Contains("Bu kullanıcı adı zaten alınmış", phone.Alert("KAYIT BAŞARISIZ"));
            phone.Tap("X");
            // Clears the name field, found by its current text.
            phone.Type("ayse", "");
            phone.Tap("Kaydol");
            Assert.Contains("Kullanıcı adı boş olamaz", phone.Alert("KAYIT BAŞARISIZ"));
            phone.Tap("X");
            // The email field keeps its text, so fatma signs up with the same email, and the email
            // after signing in is unchanged.
            phone.Type(phone.LineOf(l => l.Target is Entry e && !e.IsPassword && !e.Text.Contains('@')), "fatma");
            phone.Tap("Kaydol");
            phone.Tap("X");
            phone.Tap("DEVAM");
            phone.Alert("GİRİŞ BAŞARILI");
            Assert.Equal("ayse+okul@example.com", LoadingPage.email);
        }

        [Fact]
        public void SignIn_RightPasswordSwapsTheViewsAndRechecksOnce_WrongOneStays() => Run(nameof(SignInStage));

        static void SignInStage(string data)
        {
            // Uses a server of its own because the password changes while the app runs.
            using var server = OwnServer();
            using var phone = OpenLogin(data);
            SignIn(phone, "veli", "yanlis");
            Assert.Contains("Kullanıcı adı veya şifre yanlış", phone.Alert("GİRİŞ BAŞARISIZ"));
            phone.Tap("X");
            phone.See("[Giriş Yap]");
            phone.NotSee(Premium);
            SignIn(phone, "veli", Password);
            phone.Alert("GİRİŞ BAŞARILI");
            phone.Tap("X");
            phone.See("[" + Premium + "]");
            phone.NotSee("[Giriş Yap]");
            Assert.Equal("veli@example.com", LoadingPage.email);
            // Locked because the server's request threads read the same list.
            lock (server.Users) server.Users[0].Password = "yeni";
            // The app's recheck now fails, and within 15 seconds it swaps back to the sign-in
            // form.
            phone.See("[Giriş Yap]", 15);
            phone.NotSee(Premium);
            SignIn(phone, "veli", "yeni");
            phone.Alert("GİRİŞ BAŞARILI");
            phone.Tap("X");
            phone.See("[" + Premium + "]");
            Thread.Sleep(1000);
            // After a fresh sign-in, the recheck must reach the server within 15 seconds.
            int before = server.SignIns;
            Assert.True(SpinWait.SpinUntil(() => server.SignIns > before, 15_000));
            before = server.SignIns;
            // A second sign-in must not start a second recheck: over the next 15 seconds exactly
            // one more sign-in arrives.
            Thread.Sleep(15_000);
            Assert.Equal(1, server.SignIns - before);
        }

        [Fact]
        public void SwitchViews_LinksSwapTheFormsAndContinueHidesBoth()
        {
            using var server = new WebServer();
            Run(nameof(SwitchStage), server);
            // Each stage gets a new folder from Run, so both start from nothing kept.
            Run(nameof(ContinueStage), server);
        }

        static void SwitchStage(string data)
        {
            using var phone = OpenLogin(data);
            phone.Tap(SignUpView);
            phone.See("[Kaydol]");
            phone.NotSee("[Giriş Yap]");
            phone.Tap("Zaten kayıt oldunuz mu? Giriş yapmak için tıklayın");
            phone.See("[Giriş Yap]");
            phone.NotSee("[Kaydol]");
            // Continuing without signing up hides both forms.
            phone.Tap("Kayıt olmadan devam etmek için tıklayın");
            phone.NotSee("[Giriş Yap]");
            phone.NotSee("[Kaydol]");
        }

        static void ContinueStage(string data)
        {
            using var phone = OpenLogin(data);
            phone.Tap(SignUpView);
            phone.Tap("Giriş yapmadan devam etmek için tıklayın");
            phone.NotSee("[Giriş Yap]");
            phone.NotSee("[Kaydol]");
        }

        [Fact]
        public void ForgotPassword_SendsAndShowsTheServersAnswer()
        {
            using var server = new WebServer();
            server.Users.Add(new User { Name = "veli", Password = "parola", Email = "veli+okul@example.com" });
            Run(nameof(ForgotStage), server);
        }

        static void ForgotStage(string data)
        {
            using var phone = OpenLogin(data);
            // The first pass uses a known email and the second an unknown name.
            foreach (var (who, found) in new[] { ("veli+okul@example.com", true), ("kimse", false) })
            {
                // Sending closes the form, so the second pass opens the sign-in page again.
                if (!found) OpenLogin(phone);
                phone.Tap("Şifremi Unuttum");
                phone.See("Kullanıcı Adı veya Email Adresiniz :");
                phone.See("Online");
                // The forgot-password form has a single Entry.
                phone.Type(phone.LineOf(l => l.Target is Entry), who);
                phone.Tap("Gönder");
                string alert = phone.Alert("İŞLEM - Şifre Değiştirme Formu");
                Assert.Contains(found ? "veli+okul@example.com adresine gönderildi" : "hesap bulunamadı", alert);
                // The success line shows only when the account was found.
                Assert.Equal(found, alert.Contains("İŞLEM BAŞARILI"));
                phone.Tap("X");
                phone.NotSee("[Gönder]");
                // The newest result label is green for a sent mail and red for no account.
                Label result = (Label)phone.Lines().Last(l => l.Target is Label label && label.Text.Contains(found ? "gönderildi" : "bulunamadı")).Target;
                Assert.Equal(found ? Color.Green : Color.Red, phone.OnMain(() => result.TextColor));
            }
        }

        [Fact]
        public void PremiumRequest_PostsTheFormForTheSignedInAccount() => Run(nameof(PremiumStage));

        static void PremiumStage(string data)
        {
            using var server = OwnServer();
            using var phone = OpenLogin(data);
            // The first pass must send, and the second must fail.
            foreach (bool sent in new[] { true, false })
            {
                // Closing the form leaves the login page, so the second pass signs in again.
                if (!sent) OpenLogin(phone);
                SignIn(phone, "veli", Password);
                phone.Alert("GİRİŞ BAŞARILI");
                phone.Tap("X");
                phone.Tap(Premium);
                phone.See("Satın Alma Sözleşmesi");
                phone.See("Online");
                string screen = phone.Screen();
                // The form shows the account's stored details and no password.
                foreach (string shown in new[] { "Adınız :", "<Syrozo>", "Soyadınız :", "<Lanmelia>", "Banka IBAN No'nuz :", "<TR00 0000 0000 0000 0000 0000 00>" })
                    Assert.Contains(shown, screen);
                Assert.DoesNotContain("parola", screen);
                // Changing the password before sending makes the server reject this request.
                if (!sent) lock (server.Users) server.Users[0].Password = "yeni";
                phone.Tap("Gönder");
                string alert = phone.Alert("İŞLEM - Premium (Reklamsız Kullanım) Satın Alma Talebi Formu");
                Assert.Contains(sent ? "Form Başarıyla Gönderildi" : "Form Gönderilemedi", alert);
                Assert.Equal(sent, alert.Contains("Talebiniz bize ulaştı"));
                phone.Tap("X");
                phone.NotSee("[Gönder]");
            }
            // Only the first pass reached the server.
            var request = Assert.Single(server.PremiumRequests);
            Assert.Equal(("veli", "veli@example.com", "Syrozo", "TR00 0000 0000 0000 0000 0000 00"),
                (request["kullanici_adi"], request["email"], request["musteri_adi"], request["musteri_IBAN"]));
        }

        [Fact]
        public void BookList_ShowsAndKeepsTheTitlesAndOpensOne()
        {
            using var server = new WebServer();
            string data = Cihaz.NewDataFolder();
            Run(nameof(BookListStage), server, data);
            Run(nameof(BookListOfflineStage), server, data);
            Run(nameof(BookListNothingKeptStage), server);
        }

        /// <summary>Once the app's own start is over, the book-list page becomes the main page.</summary>
        static Phone.Phone OpenStartPage(string data, bool network, bool started = true)
        {
            Phone.Phone phone = Ekran.Start(data, network);
            // With nothing kept, the start never reaches the books, so this wait is skipped.
            if (started) phone.OnBooks();
            phone.OnMain(() => Application.Current.MainPage = new StartPage());
            return phone;
        }

        static void BookListStage(string data)
        {
            using var server = OwnServer();
            using var phone = OpenStartPage(data, true);
            // Slows the book download so the second tap below lands while the first book still
            // loads.
            server.BookDelay = System.TimeSpan.FromSeconds(2);
            phone.See("[Sinif7Test]");
            Button first = phone.Target<Button>("Sinif6Test"), second = phone.Target<Button>("Sinif7Test");
            // The second title sits green in row 0, column 1.
            Assert.Equal((Color.Green, 0, 1), phone.OnMain(() => (second.BackgroundColor, Grid.GetRow(second), Grid.GetColumn(second))));
            // The titles are kept as one preference joined by "<br>".
            Assert.Equal("Sinif6Test<br>Sinif7Test", Preferences.Get("listfiles", ""));
            phone.Tap("Sinif7Test");
            // Clicking the first title during the load is refused.
            phone.OnMain(() => ((IButtonController)first).SendClicked());
            Assert.Contains("zaten bir yüklemedesiniz", phone.Alert("HATA"));
            phone.Tap("X");
            // Sinif7Test's books replace Sinif6Test's.
            phone.OnBooks("[Fen Bilimleri]");
            phone.NotSee("[Türkçe]");
        }

        static void BookListOfflineStage(string data)
        {
            using var phone = OpenStartPage(data, false);
            // Offline, the titles come from the kept preference.
            phone.See("[Sinif6Test]");
            phone.See("[Sinif7Test]");
        }

        static void BookListNothingKeptStage(string data)
        {
            using var phone = OpenStartPage(data, false, started: false);
            // With no titles kept and no network, the page reports that the app did not load
            // properly.
            Assert.Contains("Uygulama düzgün yüklenmemiş", phone.Alert("Hata"));
        }
    }
}
