/*
 * Launcher activity that installs global exception handlers and initializes Xamarin.Essentials,
 * Mobile Ads, FFImageLoading and Xamarin.Forms before loading the shared App. It forwards
 * permission results to Xamarin.Essentials and routes the back button to StartPage. It also stores
 * itself in the static mainActivity field, which the interstitial code uses as the activity to
 * load and show ads on.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Gms.Ads;
using Android.Runtime;
using Xamarin.Forms;
using System;
using System.Threading.Tasks;
using FFImageLoading.Forms.Platform;
using Android.Content;
using Xamarin.Essentials;

namespace AndroidForm.Droid
{
	[Activity(Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Unspecified)]
	public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
	{
		public static MainActivity mainActivity;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			try
			{
				// Each handler is removed before it is added, so a repeated OnCreate on a new
				// activity instance does not register it twice. Removing a handler that is not
				// registered has no effect.
				AppDomain.CurrentDomain.UnhandledException -= CatchAllExceptions.CurrentDomainOnUnhandledException;
				TaskScheduler.UnobservedTaskException -= CatchAllExceptions.TaskSchedulerOnUnobservedTaskException;
				AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CatchAllExceptions.CurrentDomainOnUnhandledException);
				TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>(CatchAllExceptions.TaskSchedulerOnUnobservedTaskException);
				Xamarin.Essentials.Platform.Init(this, savedInstanceState);
				TabLayoutResource = Resource.Layout.Tabbar;
				ToolbarResource = Resource.Layout.Toolbar;
				// This is assigned before LoadApplication, so code run by App can already use
				// mainActivity.
				mainActivity = this;
				MobileAds.Initialize(this);
				CachedImageRenderer.Init(true);
				Xamarin.Forms.Forms.Init(this, savedInstanceState);
				LoadApplication(new App());
			}
			catch (Java.Lang.Exception e)
			{
				// Only Java.Lang.Exception is caught here. Other exceptions leave OnCreate. Before the
				// application is loaded there is no page to show it on.
				Xamarin.Forms.Application.Current?.MainPage?.DisplayAlert("ERR", e.Message, "X");
			}
		}
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        protected override void OnResume()
        {
            base.OnResume();
        }
        protected override void OnRestart()
        {
            base.OnRestart();
        }
        /// <summary>
        /// The base OnBackPressed is not called, so what the back button does is decided entirely
        /// by StartPage.OnBackPressed.
        /// </summary>
        public async override void OnBackPressed()
        {
            await StartPage.OnBackPressed();
        }
    }
}
