/*
 * Checks the app's start: loading progress, the book buttons and the banner, starting offline with
 * and without kept data, interstitial ads switched by the server's reklamli flag, the crash
 * handler, and the Android log, permission and close services. Each stage runs in its own process
 * through Cihaz.Run, and the crash and services tests search that process's captured output.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Content.PM;
using AndroidForm.Droid;
using Server;
using Xamarin.Forms;
using Xunit;

namespace AndroidForm.Tests
{
    public class BaslangicTests
    {
        [Fact]
        public void Start_ShowsProgressThenOneButtonPerBookAndTheBanner()
        {
            using var server = new WebServer();
            Cihaz.Run(typeof(BaslangicTests), nameof(StartStage), server, Cihaz.NewDataFolder());
        }

        static void StartStage(string data)
        {
            using var phone = Ekran.Start(data);
            phone.OnBooks();
            // Once the books show, the loading label reads full and the progress bar stands at 1.
            Assert.Equal("İndiriliyor : 100.0%", phone.OnMain(() => LoadingPage.main.p_progressLabel.Text));
            phone.See("[Matematik]");
            phone.See("ad banner 320x100 YOUR_BANNER_AD_UNIT_ID loaded");
            // On the books page, none of the test page's controls is showing.
            phone.NotSee("Sınav Başlat");
            phone.NotSee("NOT:");
            phone.NotSee("[1/");
            Assert.Equal(1, phone.OnMain(() => LoadingPage.main.p_progressBar.Progress));
        }

        [Fact]
        public void StartOffline_UsesWhatWasKept_AndWithNothingKeptStaysLoading()
        {
            using var server = new WebServer();
            string data = Cihaz.NewDataFolder();
            Cihaz.Run(typeof(BaslangicTests), nameof(OnlineStage), server, data);
            Cihaz.Run(typeof(BaslangicTests), nameof(OfflineStage), server, data);
            // A new folder means nothing was kept, unlike the second run, which reuses the first
            // run's folder.
            Cihaz.Run(typeof(BaslangicTests), nameof(OfflineFirstStage), server, Cihaz.NewDataFolder());
        }

        static void OnlineStage(string data)
        {
            using var phone = Ekran.Start(data);
            phone.OnBooks();
        }

        static void OfflineStage(string data)
        {
            using var phone = Ekran.Start(data, network: false);
            phone.OnBooks();
            phone.See("[Matematik]");
        }

        static void OfflineFirstStage(string data)
        {
            using var phone = Ekran.Start(data, network: false);
            // Gives loading time to get stuck, so the checks below find it stalled at 0% and not
            // merely still starting.
            Thread.Sleep(1000);
            phone.See("Yükleniyor");
            phone.See("progress 0%");
            phone.NotSee("[Türkçe]");
        }

        [Fact]
        public void InterstitialAds_ShowOnlyWhereTheRecordSaysReklamli()
        {
            using var server = new WebServer();
            // The same flag, set per run, decides whether opening a test shows an interstitial.
            server.CheckRecord["reklamli"] = true;
            Cihaz.Run(typeof(BaslangicTests), nameof(AdShownStage), server, Cihaz.NewDataFolder());
            server.CheckRecord["reklamli"] = false;
            Cihaz.Run(typeof(BaslangicTests), nameof(NoAdStage), server, Cihaz.NewDataFolder());
        }

        static void AdShownStage(string data)
        {
            using var phone = Ekran.StartOnTest(data);
            // Opening a test shows the ad first; once it is closed the test page is there.
            phone.Tap("A");
            phone.See("interstitial ad YOUR_INTERSTITIAL_AD_UNIT_ID");
            phone.Tap(Phone.Phone.CloseAd);
            phone.See("(1)-");
        }

        static void NoAdStage(string data)
        {
            using var phone = Ekran.StartOnTest(data);
            phone.Tap("A");
            // Without an ad, the first A tap answers question 1 straight away and counts as wrong.
            phone.See("Yanlış Sayısı = 1");
            phone.NotSee("interstitial");
        }

        [Fact]
        public void CrashHandler_ShowsTheErrorAndWritesTheCrashReport()
        {
            using var server = new WebServer();
            string output = Cihaz.Run(typeof(BaslangicTests), nameof(CrashStage), server, Cihaz.NewDataFolder());
            // The crash report and the name of the handler appear in the process's output.
            Assert.Contains("E/Crash Report: Time: ", output);
            Assert.Contains("TaskSchedulerOnUnobservedTaskException", output);
        }

        static void CrashStage(string data)
        {
            using var phone = Ekran.Start(data);
            phone.OnBooks();
            // A task faults and nothing ever reads its exception.
            FailUnobserved();
            // The faulted task is only reported unobserved when it is finalized, so collection and
            // finalizers run a few times before the alert is expected.
            for (int i = 0; i < 3; i++)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            // The handler's alert carries the task's exception message.
            string alert = phone.Alert("HATA");
            Assert.Contains("Error: Unhandled Exception", alert);
            Assert.Contains("kitap bulunamadı", alert);
        }

        /// <summary>
        /// Keeps the task local to this frame so it is unreachable once the method returns. Waiting
        /// on the handle waits for the task to finish without observing its exception, unlike
        /// Task.Wait.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void FailUnobserved()
        {
            ((IAsyncResult)Task.Run(() => throw new InvalidOperationException("kitap bulunamadı"))).AsyncWaitHandle.WaitOne();
        }

        [Fact]
        public void AndroidServices_LogPermissionsAndClosing()
        {
            using var server = new WebServer();
            string output = Cihaz.Run(typeof(BaslangicTests), nameof(ServicesStage), server, Cihaz.NewDataFolder());
            Assert.Contains("W/Sınav: süre bitti", output);
            // The close stage must end with this exit code before its 3-second sleep ends, so its
            // last line is never printed.
            output = Cihaz.Run(typeof(BaslangicTests), nameof(CloseStage), server, Cihaz.NewDataFolder(), exitCode: 137);
            Assert.DoesNotContain("still running", output);
        }

        static void ServicesStage(string data)
        {
            using var phone = Ekran.Start(data);
            phone.OnBooks();
            // Logged with the tag Sınav, this shows up in the output as a warning line.
            phone.OnMain(() => DependencyService.Get<ILogPrinter>().PrintLog("Sınav", "süre bitti"));
            // The permission result sent to the activity reaches Xamarin.Essentials, which keeps
            // it by permission name.
            phone.OnMain(() => phone.Activity.OnRequestPermissionsResult(7, new[] { "android.permission.INTERNET" }, new[] { Permission.Granted }));
            Assert.Equal(Permission.Granted, Xamarin.Essentials.Platform.PermissionResults["android.permission.INTERNET"]);
        }

        static void CloseStage(string data)
        {
            using var phone = Ekran.Start(data);
            phone.OnBooks();
            phone.OnMain(() => DependencyService.Get<ICloseApp>().CloseApp());
            Thread.Sleep(3000);
            Console.WriteLine("still running");
        }
    }
}
