using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AndroidForm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            // Loads App.xaml first, so application resources exist before the first page is built.
            InitializeComponent();


            // The loading page shows the app name reported by the platform.
            MainPage = new LoadingPage(Xamarin.Essentials.AppInfo.Name);
        }


        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
