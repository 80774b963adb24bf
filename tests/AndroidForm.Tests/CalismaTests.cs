/*
 * Exercises a book's test page: layout of text and picture questions, answering and scoring,
 * paging, a short test, the statistics switch, Back, and the show-answer allowance online and
 * offline. Each stage runs in its own app process through Cihaz.Run. The last two tests run in
 * this process: they check the data model built from Sinif6Test.json, Converter and Timer_util.
 */
using System.Linq;
using AndroidForm.SnRutilities;
using Server;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace AndroidForm.Tests
{
    /// <summary>Studying a book: tests, questions, answers, pages and statistics.</summary>
    public class CalismaTests
    {
        /// <summary>
        /// With no server given, one is made here and disposed after the stage; with a server
        /// given, the using covers null, so the caller keeps it.
        /// </summary>
        static void Run(string stage, WebServer server = null, string data = null)
        {
            using (server == null ? server = new WebServer() : null)
                Cihaz.Run(typeof(CalismaTests), stage, server, data ?? Cihaz.NewDataFolder());
        }

        [Fact]
        public void OpenTxtTest_ShowsPageOneWithTheFirstFiveQuestionsInOrder() => Run(nameof(OpenTxtStage));

        static void OpenTxtStage(string data)
        {
            using var phone = Ekran.StartOnTest(data);
            var lines = phone.Lines().Select(l => l.Text).ToList();
            // The page indicator shows in two bars, and the test has two pages.
            Assert.Equal(2, lines.Count(l => l == "[1/2]"));
            // Finds where each of the first five question headers sits; a missing one gives -1.
            int[] numbers = Enumerable.Range(1, 5).Select(n => lines.IndexOf("(" + n + ")-")).ToArray();
            // All five must be there and in order.
            Assert.True(numbers.All(i => i >= 0) && numbers.SequenceEqual(numbers.OrderBy(i => i)), phone.Screen());
            // After question 1's text, each choice button is followed by its text.
            Assert.Equal(new[] { "Hangisi \"hızlı\" sözcüğünün eş anlamlısıdır?", "[A]", "yavaş", "[B]", "çabuk" }, lines.Skip(numbers[0] + 1).Take(5));
            // Page one holds five questions, so question 6 is not on it.
            Assert.DoesNotContain("(6)-", lines);
            Assert.DoesNotContain("[Türkçe]", lines);
        }

        [Fact]
        public void OpenPictureTest_ShowsThePictureAndTheChoicesInOneRow() => Run(nameof(OpenPictureStage));

        static void OpenPictureStage(string data)
        {
            using var phone = Ekran.StartOnTest(data, "Matematik", "Kesirler");
            var lines = phone.Lines().Select(l => l.Text).ToList();
            int first = lines.IndexOf("(1)-");
            // A picture question shows its image, then five choice buttons with no texts, then
            // show-answer, and question 2 follows.
            Assert.Equal(new[] { "(image)", "[A]", "[B]", "[C]", "[D]", "[E]", "[Cevabı Gör]", "(2)-" }, lines.Skip(first + 1).Take(8));
            Assert.Equal(2, lines.Count(l => l == "[1/1]"));
            Assert.DoesNotContain("(3)-", lines);
            // Without a #, each name takes the first match, which is question 1's buttons.
            var buttons = new[] { "A", "B", "C", "D", "E" }.Select(phone.Target<Button>).ToList();
            // The five choices sit in columns 0 to 4 of one grid row.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, phone.OnMain(() => buttons.Select(Grid.GetColumn).ToArray()));
            Assert.All(phone.OnMain(() => buttons.Select(Grid.GetRow).ToArray()), row => Assert.Equal(0, row));
        }

        [Fact]
        public void Answer_MarksTheChoiceAndCountsRightAndWrongWithTheScore() => Run(nameof(AnswerStage));

        static void AnswerStage(string data)
        {
            using var phone = Ekran.StartOnTest(data);
            // Answer trace: A for question 1 is wrong, C for question 2 is right, B for question 1
            // replaces A and is right, and A for question 4 is wrong. That leaves right 1 and 2
            // and wrong 4.
            phone.Tap("A#1");
            phone.See("Yanlış Sorular (Soru No): 1");
            phone.Tap("C#2");
            phone.Tap("B#1");
            phone.Tap("A#4");
            phone.See("Doğru Sayısı = 2");
            phone.See("Doğru Sorular (Soru No): 1, 2");
            phone.See("Yanlış Sayısı = 1");
            phone.See("Yanlış Sorular (Soru No): 4");
            // 2 right out of 3 answered shows as 67.
            phone.See("NOT: 67★★★");
            Button a = phone.Target<Button>("A#1"), b = phone.Target<Button>("B#1");
            // Changing question 1's answer puts A back to the default colour and marks B.
            Assert.Equal((SecondPage.s1k_varsayilanRengi, SecondPage.s1k_isaretliRengi), phone.OnMain(() => (a.BackgroundColor, b.BackgroundColor)));
        }

        [Fact]
        public void PageThrough_BothBarsFollowAndStopAtTheEnds() => Run(nameof(PageStage));

        static void PageStage(string data)
        {
            using var phone = Ekran.StartOnTest(data);
            // On page one, previous stays on page one.
            phone.Tap("<");
            Assert.Equal(2, phone.Lines().Count(l => l.Text == "[1/2]"));
            // Next in the second bar moves to page 2, and next again stays there.
            phone.Tap(">#2");
            phone.Tap(">");
            var lines = phone.Lines().Select(l => l.Text).ToList();
            Assert.Equal(2, lines.Count(l => l == "[2/2]"));
            // Page 2 holds only questions 6 and 7, so the test has seven questions.
            Assert.Equal(new[] { "(6)-", "(7)-" }, lines.Where(l => l.EndsWith(")-")));
            Assert.Equal(2, lines.Count(l => l == "[Cevabı Gör]"));
            phone.Tap("<");
            phone.See("(5)-");
            Assert.Equal(2, phone.Lines().Count(l => l.Text == "[1/2]"));
        }

        [Fact]
        public void ShortTest_ShowsNoEmptySlots() => Run(nameof(ShortTestStage));

        static void ShortTestStage(string data)
        {
            // Cümlede Anlam has three questions, so one page holds all three and no empty slots.
            using var phone = Ekran.StartOnTest(data, "Türkçe", "Cümlede Anlam");
            var lines = phone.Lines().Select(l => l.Text).ToList();
            Assert.Equal(new[] { "(1)-", "(2)-", "(3)-" }, lines.Where(l => l.EndsWith(")-")));
            Assert.Equal(3, lines.Count(l => l == "[A]"));
            phone.Tap("C#3");
            // C is the right answer for question 3, so it is recorded as right.
            Assert.Equal(new[] { 3 }, phone.OnMain(() => Kitaplik_app.suankitk.test.dogruSorular.ToArray()));
        }

        [Fact]
        public void StatisticsSwitch_OffClearsAndOnRecomputes() => Run(nameof(SwitchStage));

        static void SwitchStage(string data)
        {
            using var phone = Ekran.StartOnTest(data);
            phone.Tap("A#1");
            phone.See("Yanlış Sayısı = 1");
            // Switching statistics off hides the score and zeroes the wrong count.
            phone.Toggle();
            phone.NotSee("NOT:");
            Assert.Equal(0, phone.OnMain(() => Kitaplik_app.yanlis_sayisi));
            // Switching it back on recomputes the count from the kept answer.
            phone.Toggle();
            phone.See("Yanlış Sayısı = 1");
        }

        [Fact]
        public void Back_FromTheTestPageShowsTheBooks() => Run(nameof(BackStage));

        static void BackStage(string data)
        {
            using var phone = Ekran.StartOnTest(data);
            // Outside an exam, Back returns to the books.
            phone.Back();
            phone.See("[Türkçe]");
            phone.NotSee("(1)-");
            phone.NotSee("Sınav Başlat");
        }

        [Fact]
        public void ShowAnswer_OnlineFreeOfflineSpendsThenRefuses()
        {
            using var server = new WebServer();
            // With this record value and an allowance of 1 kept before start, showing an answer is
            // free only while online.
            server.CheckRecord["test_cozme_hakki"] = 0;
            string data = Cihaz.NewDataFolder();
            Cihaz.SetPreference(data, "kullanim_hakki", "1");
            Run(nameof(ShowAnswerStage), server, data);
        }

        static void ShowAnswerStage(string data)
        {
            using var phone = Ekran.StartOnTest(data);
            phone.Tap("Cevabı Gör");
            Assert.Contains("  B", phone.Alert("DOĞRU CEVAP"));
            phone.Tap("DEVAM");
            // Network is switched off inside the app process while the test page stays open.
            Phone.Phone.Network(false);
            phone.Tap("Cevabı Gör");
            // Offline, showing an answer spends the allowance: 1 becomes 0.
            Assert.Contains("Kalan \"İnternetsiz Kullanım\" Hakkı : 0", phone.Alert("DOĞRU CEVAP"));
            phone.Tap("X");
            Assert.Equal("0", Preferences.Get("kullanim_hakki", ""));
            phone.Tap("Cevabı Gör");
            // With nothing left, the app refuses and shows its fixed message.
            Assert.Contains(SecondPage.cevabigor_mesaji, phone.Alert("Bildiri"));
        }

        [Fact]
        public void OfflineAnswering_SpendsTheAllowanceAndARestartKeepsIt()
        {
            using var server = new WebServer();
            server.CheckRecord["test_cozme_hakki"] = 0;
            string data = Cihaz.NewDataFolder();
            // Two answers' worth of offline allowance.
            Cihaz.SetPreference(data, "kullanim_hakki", "2");
            Run(nameof(OfflineAnswerStage), server, data);
            Run(nameof(OfflineRestartStage), server, data);
        }

        static void OfflineAnswerStage(string data)
        {
            using var phone = Ekran.StartOnTest(data);
            Phone.Phone.Network(false);
            phone.Tap("B#1");
            phone.See("Doğru Sayısı = 1");
            phone.Tap("C#2");
            // After C#2, the second answer, the right count shows 0, and A#3 leaves it there.
            phone.See("Doğru Sayısı = 0");
            phone.Tap("A#3");
            phone.See("Doğru Sayısı = 0");
            // The allowance of 2 is used up.
            Assert.Equal(0, phone.OnMain(() => SecondPage.kullanim_hakki));
        }

        static void OfflineRestartStage(string data)
        {
            using var phone = Ekran.Start(data, network: false);
            // The spent allowance was kept, so the restart reports 0.
            Assert.Contains("Kalan \"İnternetsiz Kullanım\" Hakkı : 0", phone.Alert("Bildirim"));
        }

        [Fact]
        public void DataModel_CountsAndTexts()
        {
            // Reads the book file from the test's output folder, outside any app process.
            string json = System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "data", "kitaplar", "Sinif6Test.json"));
            Kitaplik kitaplik = Newtonsoft.Json.JsonConvert.DeserializeObject<Kitaplik>(json);
            // Sinif6Test holds 2 books, 3 tests and 12 questions: 7 and 3 in Türkçe and 2 in
            // Matematik.
            Assert.Equal((2, 3, 12), (kitaplik.testKitabiSayisi, kitaplik.toplamTestSayisi, kitaplik.toplamSoruSayisi));
            SoruVerisi soruVerisi = kitaplik.testKitaplari[0].testler[0].soruVerileri[0];
            string metin = "Hangisi \"hızlı\" sözcüğünün eş anlamlısıdır?\nA) yavaş\nB) çabuk\nC) ağır\nD) geç\nE) uzun\nDoğru Cevap : B\n";
            Assert.Equal(metin, soruVerisi.ToText());
            // A question built through Test_app in Txt mode gives the same text as its data.
            Assert.Equal(metin, new Test_app(kitaplik.testKitaplari[0].testler[0], "Txt").sorular_[0].ToText());
            // A picture question's text ends with its null values line and its answer.
            Assert.EndsWith("degerler = null\nDoğru Cevap : D\n", new Test_app(kitaplik.testKitaplari[1].testler[0], "Resimli").sorular_[0].ToText());
            // These constructor arguments are rejected with an ArgumentException.
            Assert.Throws<System.ArgumentException>(() => new Soru(null, 1, null, "", new string[0], "b", "Txt"));
        }

        [Fact]
        public void Converter_ServerRepliesRoundTripEscapedValues()
        {
            var entries = new System.Collections.Generic.Dictionary<string, Entry> { { "ad", new Entry { Text = "Ali & Veli=1 %" } }, { "bos", new Entry() } };
            // Space, &, = and % are percent-escaped, and an Entry with no text gives an empty
            // value.
            Assert.Equal("ad=Ali%20%26%20Veli%3D1%20%25&bos=", Converter.DictionaryToUriParameters(entries));
            // Parsing the built string gives back the original values, and null parses to an empty
            // dictionary.
            var values = Converter.AttrToDictionary(Converter.DictionaryToUriParameters(entries));
            Assert.Equal("Ali & Veli=1 %", values["ad"]);
            Assert.Equal("", values["bos"]);
            Assert.Empty(Converter.AttrToDictionary(null));
            // 3725 seconds is 1 hour, 2 minutes and 5 seconds.
            Assert.Equal("01:02:05", Timer_util.SecondsTo_HourMinuteSeconds(3725));
        }
    }
}
