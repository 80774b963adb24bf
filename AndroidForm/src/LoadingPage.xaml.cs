/*
 * Shows a progress label and bar while app data is loaded on a background task and deserialized
 * from JSON into a Kitaplik kept in a static field, then pushes a SecondPage modally. Static
 * members hold state that other pages share: the current page instance, the loaded data, an email
 * string and an online status that any page can draw into a label. UpdateProgressString does
 * nothing until Kur's main-thread callback has set main. Each navigation helper records the pushed
 * page as the past page and pushes it onto the current main page's modal stack.
 */
#nullable enable
using AndroidForm.SnRutilities;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AndroidForm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        /// <summary>
        /// None matches no case in GetData, so that call returns null.
        /// </summary>
        public enum DataGettingType
        {
            None,
            FromURL,
            FromStream
        }
        
        /// <summary>
        /// Set in Kur from the XAML-named controls so the static UpdateProgressString can reach
        /// them through main.
        /// </summary>
        public Label p_progressLabel;
        public ProgressBar p_progressBar;


        public static CheckDataManager? checkDataManager;

        public static Kitaplik? kaynakKitaplik;

        public static LoadingPage? main;

        public static string email = "";


        public static Status status = Status.Offline;

        public LoadingPage(string appName)
        {
            InitializeComponent();
            StartPage.openPages.Add(this);
            Kur(appName);
        }

        public bool IsPortrait
        {
            get { return Width < Height; }
        }

        public void Kur(string appName)
        {
            // The setup runs later on the main thread, so the constructor returns before any data
            // is loaded.
            Device.BeginInvokeOnMainThread(async () =>
            {
                p_progressLabel = progressLabel;
                p_progressBar = progressBar;

                // Set before loading starts so that progress updates made during the load reach
                // this page.
                main = this;

                WebsUtil.AppName = appName;

                checkDataManager = new CheckDataManager();

                kaynakKitaplik = await GetData(DataGettingType.FromStream);

                // If loading fails or the JSON yields null, the page keeps showing progress and no
                // navigation happens.
                if (kaynakKitaplik == null) return;

                SetNavigationPage(new SecondPage(appName));
            });
        }

        /// <summary>
        /// Stores the status globally and then renders it: Online is shown green, Offline red, and
        /// any other value keeps the label's current color.
        /// </summary>
        public static Status SetStatus(Label StatusLabel, Status status)
        {
            LoadingPage.status = status;
            StatusLabel.Text = LoadingPage.status.ToString();
            switch (LoadingPage.status)
            {
                case Status.Online:
                    StatusLabel.TextColor = Color.Green;
                    break;

                case Status.Offline:
                    StatusLabel.TextColor = Color.Red;
                    break;
            }

            return LoadingPage.status;
        }

        public static Status DrawStatus(Label StatusLabel)
        {
            StatusLabel.Text = status.ToString();
            switch (status)
            {
                case Status.Online:
                    StatusLabel.TextColor = Color.Green;
                    break;

                case Status.Offline:
                    StatusLabel.TextColor = Color.Red;
                    break;
            }

            return status;
        }

        /// <summary>
        /// The matching callback runs before the color is set, and a status other than Online or
        /// Offline runs neither callback.
        /// </summary>
        public static Status DrawStatus(Label StatusLabel, Action OnOffline, Action OnOnline)
        {
            StatusLabel.Text = status.ToString();
            switch (status)
            {
                case Status.Online:
                    OnOnline();
                    StatusLabel.TextColor = Color.Green;
                    break;

                case Status.Offline:
                    OnOffline();
                    StatusLabel.TextColor = Color.Red;
                    break;
            }

            return status;
        }

        /// <summary>
        /// Holds the most recently pushed page until the next SetNavigationPage call replaces it.
        /// </summary>
        static Page? pastNavigationPage;

        static void DisposePastPage()
        {
            if (pastNavigationPage == null) return;
            // This only tells the runtime not to run the page's finalizer; the reference is kept
            // until SetPastPage overwrites it.
            GC.SuppressFinalize(pastNavigationPage);
        }

        static void SetPastPage(Page page)
        {
            pastNavigationPage = page;
        }

        /// <summary>
        /// The three overloads do the same work and differ only in the page type they accept.
        /// </summary>
        public static void SetNavigationPage(FormPage page)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                DisposePastPage();
                SetPastPage(page);
                await Application.Current.MainPage.Navigation.PushModalAsync(page);
            });
        }

        public static void SetNavigationPage(LoginPage page)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                DisposePastPage();
                SetPastPage(page);
                await Application.Current.MainPage.Navigation.PushModalAsync(page);
            });
        }
        public static void SetNavigationPage(SecondPage page)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                DisposePastPage();
                SetPastPage(page);
                await Application.Current.MainPage.Navigation.PushModalAsync(page);
            });
        }

        public static void UpdateProgressString(string description, double progress)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (main == null) return;
                main.p_progressLabel.Text = description;
                // A progress of 0 shows the description alone, while 12.34 appends " : 12.3%".
                if (progress != 0)
                    main.p_progressLabel.Text += " : " + progress.ToString("0.0") + "%";
                // Progress is a percentage from 0 to 100, scaled to the bar's 0 to 1 range and
                // animated linearly over 1 ms.
                await main.p_progressBar.ProgressTo(progress / 100, 1, Easing.Linear);
            });
        }

        async Task<Kitaplik?> GetData(DataGettingType dataGettingType)
        {
            switch (dataGettingType)
            {
                case DataGettingType.FromURL:
                    return await GetDataFromURL();
                
                case DataGettingType.FromStream:
                    return await GetDataFromStream();
            }
            return null;
        }

        async Task<Kitaplik?> GetDataFromStream()
        {
            // Task.Run moves the load and JSON deserialization off the UI thread.
            return await Task<Kitaplik?>.Run(async () =>
            {
                // A false result from the load returns null without reading loadData.
                if (!await checkDataManager.LoadAppStream(() =>
                {
                    return;
                }))
                    return null;
                // Deserializes the text that the manager holds in loadData after a successful
                // load.
                return JsonConvert.DeserializeObject<Kitaplik>(checkDataManager.loadData);
            });
        }

        async Task<Kitaplik?> GetDataFromURL()
        {
            return await Task<Kitaplik?>.Run(async () =>
            {
                // Same flow as the stream path, using the URL loader instead.
                if (!await checkDataManager.LoadAppURL(() =>
                {
                    return;
                }))
                    return null;
                return JsonConvert.DeserializeObject<Kitaplik>(checkDataManager.loadData);
            });
        }
    }
}
