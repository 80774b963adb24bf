/*
 * Registered as the DependencyService ICloseApp implementation, it ends the app by killing its own
 * process.
 */
using Android.OS;
using AndroidForm.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(ClosingApp))]
namespace AndroidForm.Droid
{
    public class ClosingApp : ICloseApp
    {
        public void CloseApp()
        {
            Process.KillProcess(Process.MyPid());
        }
    }
}
