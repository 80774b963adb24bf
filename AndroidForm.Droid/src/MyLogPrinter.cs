/*
 * DependencyService implementation of ILogPrinter that writes each message to the Android log at
 * warning level.
 */
using Android.Util;
using AndroidForm.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(MyLogPrinter))]
namespace AndroidForm.Droid
{
    public class MyLogPrinter : ILogPrinter
    {
        public void PrintLog(string tag, string msg)
        {
            Log.Warn(tag, msg);
        }
    }
}
