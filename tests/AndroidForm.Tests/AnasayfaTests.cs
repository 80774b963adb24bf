/*
 * Drives the books page and the test page's exam through stage methods, each run by Cihaz.Run in a
 * fresh app process against a WebServer that lives in the test process. Tests that pass one data
 * folder to several stages carry the app's kept preferences from run to run. The daily-bonus test
 * edits shared_prefs.json between runs to move the kept server date back a day, then disposes the
 * server before the last run. The update-prompt test changes the server's check record between
 * runs.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using Server;
using Xunit;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace AndroidForm.Tests
{
    /// <summary>The books page's exam, prompts, daily bonus and rewards.</summary>
    public class AnasayfaTests
    {
        /// <summary>
        /// A stage must be a static method of this class taking the data folder; with no folder
        /// given, the stage starts on an empty new one, so it sees nothing kept.
        /// </summary>
        static void Run(string stage, WebServer server, string data = null)
        {
            Cihaz.Run(typeof(AnasayfaTests), stage, server, data ?? Cihaz.NewDataFolder());
        }

        [Fact]
        public void Exam_LocksCountsDownRefusesAndEndsOnce()
        {
            // Cihaz.Run waits for the stage process to exit, so the server outlives every request
            // the app makes.
            using var server = new WebServer();
            Run(nameof(ExamStage), server);
        }

        static void ExamStage(string data)
        {
            // Set before the app starts; the one-minute exam below must end within See's 15-second
            // wait for this stage to pass.
            Platform.TimerSpeed = 60;
            using var phone = Ekran.StartOnTest(data);
            phone.Tap("A#1");
            phone.Tap("Sınav Başlat");
            // With the minutes entry still empty, the start is refused.
            phone.Alert("Sınav Başlatılamadı");
            phone.Tap("X");
            phone.Type("(Dakika?)", "30");
            phone.Tap("Sınav Başlat");
            // During the exam the statistics switch is off and cannot be changed.
            phone.See("(off) (disabled)");
            // A 30-minute countdown can only show 00:00:00 to 00:29:59, and the field is read-only
            // while it runs.
            Assert.Matches(new Regex(@"<00:[0-2]\d:\d\d> \(read-only\)"), phone.Screen());
            Assert.Empty(phone.OnMain(() => Kitaplik_app.suankitk.test.yanlisSorular));
            phone.Tap("Sınav Başlat");
            Assert.Contains("zaten başladı", phone.Alert("SINAV"));
            phone.Tap("X");
            phone.Tap("Cevabı Gör");
            Assert.Contains("Sınav boyunca Cevapları göremezsiniz", phone.Alert("SINAV"));
            phone.Tap("X");
            // During an exam, Back leaves the test page showing, so question 1 can still be
            // tapped.
            phone.Back();
            phone.See("(1)-");
            phone.Tap("A#1");
            phone.Tap("Sınavı Bitir");
            // The one answer given during the exam, A for question 1, is wrong.
            Assert.Contains("Yanlış Soru No'ları : 1", phone.Alert("SINAV SONUCU"));
            phone.Tap("X");
            phone.See("(on)");
            // After the exam the minutes entry is empty again and no longer read-only.
            phone.See("<(Dakika?)>");

            phone.Type("(Dakika?)", "1");
            phone.Tap("Sınav Başlat");
            // A one-minute exam ends by itself and shows its result.
            phone.Alert("SINAV SONUCU");
            phone.Tap("X");
            // Waits so a second, late result alert would have time to appear; none may. Tapping
            // finish afterwards must not bring one up either.
            Thread.Sleep(2000);
            phone.NotSee("ALERT");
            phone.Tap("Sınavı Bitir");
            phone.NotSee("ALERT");
        }

        [Fact]
        public void DailyBonus_FirstOnlineStartOfADayOnly()
        {
            using var server = new WebServer();
            // All four stages share this folder, so each start sees what the previous one kept.
            string data = Cihaz.NewDataFolder();
            Run(nameof(BonusStage), server, data);
            Run(nameof(SameDayStage), server, data);
            string path = Path.Combine(data, "shared_prefs.json");
            var prefs = JObject.Parse(File.ReadAllText(path));
            // The check record is kept as a JSON string inside the preferences JSON, so it is
            // parsed on its own and written back as a string.
            var record = JObject.Parse((string)prefs["check_Sinif6Test"]);
            // Backdating the kept server date makes the next start count as a new day.
            record["server_date_time"] = DateTime.Now.AddDays(-1).ToString();
            prefs["check_Sinif6Test"] = record.ToString();
            File.WriteAllText(path, prefs.ToString());
            Run(nameof(OfflineDayStage), server, data);
            // With the server gone, the last start cannot reach it.
            server.Dispose();
            Run(nameof(NextDayStage), server, data);
        }

        static void BonusStage(string data)
        {
            using var phone = Ekran.Start(data);
            string alert = phone.Alert("Bildirim");
            // A first online start on fresh data grants the day's bonus, leaving an allowance of
            // 8.
            Assert.Contains("3 yeni günlük", alert);
            Assert.Contains("Hakkı : 8", alert);
        }

        static void SameDayStage(string data)
        {
            using var phone = Ekran.Start(data);
            phone.See("[Türkçe]");
            phone.NotSee("ALERT");
            // A second start on the same day leaves the allowance at 8 and shows no notice.
            Assert.Equal(8, SecondPage.kullanim_hakki);
            // One reward adds 2, so 8 becomes 10.
            phone.OnMain(SecondPage.Odullendir);
            Assert.Contains("Hakkı : 10", phone.Alert("ÖDÜL"));
        }

        static void OfflineDayStage(string data)
        {
            // The start has no network, and the kept record now says yesterday.
            using var phone = Ekran.Start(data, network: false);
            Assert.Contains("Bugün uygulamanıza internetsiz giriş yaptınız", phone.Alert("Bildirim"));
        }

        /// <summary>The server is down, so the kept record gives the day's bonus.</summary>
        static void NextDayStage(string data)
        {
            // 10 from SameDayStage plus 3 for the new day gives 13, so the offline start added
            // nothing.
            using var phone = Ekran.Start(data);
            Assert.Contains("Hakkı : 13", phone.Alert("Bildirim"));
        }

        [Fact]
        public void UpdatePrompt_OpensTheMarketAndCannotBePutOffWhenForced()
        {
            using var server = new WebServer();
            // Reporting the app as out of date makes the next online start prompt for an update.
            server.CheckRecord["guncelmi"] = false;
            string data = Cihaz.NewDataFolder();
            Run(nameof(UpdateStage), server, data);
            Run(nameof(UpdateOfflineStage), server, data);
            server.CheckRecord["force_update"] = true;
            // Uses a new folder, so nothing kept from the earlier runs affects the forced prompt.
            Run(nameof(ForcedUpdateStage), server);
        }

        static void UpdateStage(string data)
        {
            using var phone = Ekran.Start(data);
            string alert = phone.Alert("Bildirim");
            Assert.Contains("Yeni bir güncelleme", alert);
            // An unforced prompt offers a button to put it off.
            Assert.Contains("[Daha Sonra]", alert);
            phone.Tap("Güncelle");
            // Update opens the app's own store page.
            phone.See("opened market://details?id=com.example.Sinif6Test");
        }

        static void UpdateOfflineStage(string data)
        {
            using var phone = Ekran.Start(data, network: false);
            phone.OnBooks();
            // Offline, no update prompt appears even though the server says the app is out of
            // date.
            phone.NotSee("güncelleme");
        }

        static void ForcedUpdateStage(string data)
        {
            using var phone = Ekran.Start(data);
            string alert = phone.Alert("Bildirim");
            Assert.Contains("Yeni bir güncelleme", alert);
            // When forced, the put-off button is missing.
            Assert.DoesNotContain("[Daha Sonra]", alert);
        }

        [Fact]
        public void SupportButtons_OpenTheirPagesAndAsk()
        {
            using var server = new WebServer();
            Run(nameof(SupportStage), server);
        }

        static void SupportStage(string data)
        {
            using var phone = Ekran.StartOnTest(data);
            // Star rating opens the app's store page; donating shows an alert; the ad-free offer
            // asks first, and Yes opens the ad-free app's store page.
            phone.Tap("Bizi Destekleyin");
            phone.Alert("PANEL");
            phone.Tap("YILDIZ VER");
            phone.See("opened market://details?id=com.example.Sinif6Test");
            phone.Tap("Bizi Destekleyin");
            phone.Tap("BAĞIŞ YAP");
            phone.Alert("BAĞIŞ");
            phone.Tap("X");
            phone.Tap("Diğer Uygulamalarımız");
            phone.See("opened https://play.google.com/store/apps/developer?id=0");
            phone.Tap("Sınırsız İnternetsiz ve Reklamsız Kullanım");
            phone.Alert("MESAJ");
            phone.Tap("Evet");
            phone.See("opened market://details?id=com.example.Sinif6Test_reklamsiz");
        }

        [Fact]
        public void Rewards_AddTheAllowanceAndPrompt()
        {
            using var server = new WebServer();
            Run(nameof(RewardStage), server);
        }

        static void RewardStage(string data)
        {
            using var phone = Ekran.Start(data);
            phone.OnBooks();
            // The reward runs on the app's main thread.
            phone.OnMain(SecondPage.Odullendir);
            string alert = phone.Alert("ÖDÜL");
            // The alert shows the 2 added and the new total of 10: 8 from the first start's bonus
            // plus 2.
            Assert.Contains("|2|", alert);
            Assert.Contains("Hakkı : 10", alert);
            // The new total is also kept as the string preference kullanim_hakki.
            Assert.Equal("10", Xamarin.Essentials.Preferences.Get("kullanim_hakki", ""));
            phone.Tap("X");
            // Asking for a rewarded ad first shows a prompt that offers both watching and
            // declining.
            phone.OnMain(() => Kitaplik_app.Current.odulluReklamEkrani());
            string prompt = phone.Alert("Süresi bitene kadar reklam izleyin");
            Assert.Contains("[İzle]", prompt);
            Assert.Contains("[İstemiyorum]", prompt);
        }
    }
}
