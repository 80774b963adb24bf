using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace AndroidForm.Tests
{
    /// <summary>What the stages do on the phone, with the failure showing the screen.</summary>
    public static class Ekran
    {
        public static Phone.Phone Start(string dataFolder, bool network = true)
        {
            Phone.Phone.Network(network);
            return Phone.Phone.Start(dataFolder);
        }

        public static void See(this Phone.Phone phone, string text, int seconds = 15)
        {
            Assert.True(phone.WaitFor(text, seconds), "not on the screen: " + text + "\n" + phone.Screen());
        }

        public static void NotSee(this Phone.Phone phone, string text)
        {
            phone.Idle();
            string screen = phone.Screen();
            Assert.False(screen.Contains(text), "on the screen: " + text + "\n" + screen);
        }

        /// <summary>Waits for the books, answering the daily bonus notice when it comes first.</summary>
        public static void OnBooks(this Phone.Phone phone, string book = "[Türkçe]")
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            string screen;
            while (!(screen = phone.Screen()).Contains(book) && watch.Elapsed.TotalSeconds < 15)
            {
                if (screen.Contains("ALERT Bildirim")) phone.Tap("X");
                else if (screen.Contains(Phone.Phone.CloseAd)) phone.Tap(Phone.Phone.CloseAd);
                else System.Threading.Thread.Sleep(30);
            }
            phone.See(book);
        }

        /// <summary>Starts the app online and opens a test of one of its books.</summary>
        public static Phone.Phone StartOnTest(string dataFolder, string book = "Türkçe", string test = "Sözcükte Anlam")
        {
            Phone.Phone phone = Start(dataFolder);
            phone.OnBooks();
            phone.OpenTest(book, test);
            return phone;
        }

        public static void OpenTest(this Phone.Phone phone, string book, string test)
        {
            phone.Tap(book);
            phone.See("MENU " + book);
            phone.Tap(test);
            phone.See("[1/");
        }

        /// <summary>The alert on top: its title and message lines, then its buttons.</summary>
        public static string Alert(this Phone.Phone phone, string title)
        {
            phone.See("ALERT " + title);
            return phone.Screen();
        }

        public static T Target<T>(this Phone.Phone phone, string target)
        {
            return (T)phone.Find(target).Target;
        }

        /// <summary>The number of the first line that matches, as the phone takes it.</summary>
        public static string LineOf(this Phone.Phone phone, Func<Phone.Line, bool> match)
        {
            return (phone.Lines().FindIndex(l => match(l)) + 1).ToString();
        }
    }
}
