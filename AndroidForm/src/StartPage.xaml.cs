/*
 * Start page that lists the available books as buttons. It asks the server for the book list
 * through GetHtmlAsync and keeps the last non-empty reply in Preferences as an offline fallback.
 * The reply is split on "<br>", and one button per title is laid out in a grid four columns wide.
 * Pressing a button opens a modal LoadingPage for that title, unless a download is already
 * running. The static OnBackPressed decides back-button handling from exam mode, download state
 * and the current Kitaplik_app page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AndroidForm.SnRutilities;
using static AndroidForm.SnRutilities.WebsUtil;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AndroidForm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : ContentPage
    {
        /// <summary>
        /// Set by the constructor to the most recently created instance.
        /// </summary>
        public static StartPage main = null;
        public static List<Page> openPages = new List<Page>() { };
        public static void CloseAllOpenPages()
        {
            // Returns early when empty; otherwise calls GC.SuppressFinalize on each page and
            // empties the list.
            if (openPages.Count < 1) return;
            foreach (Page page in openPages)
            {
                GC.SuppressFinalize(page);
            }
            openPages.Clear();
        }

       
        /// <summary>
        /// The last LoadingPage pushed, kept so it can be shown again while its download runs.
        /// </summary>
        LoadingPage lastLp = null;

        public StartPage()
        {
            InitializeComponent();
            main = this;

            // The async lambda is queued on the main thread, so the list is fetched and drawn
            // after the constructor has returned.
            Device.BeginInvokeOnMainThread(async () =>
            {
                string l_listfiles = await GetHtmlAsync("listfiles", 3);
                if (l_listfiles != "")
                {
                    Preferences.Set("listfiles", l_listfiles);
                }
                else
                {
                    // An empty reply falls back to the cached list. "NULL" is the default when
                    // nothing was ever cached, and it leads to the alert below.
                    l_listfiles = Preferences.Get("listfiles", "NULL");
                }

               
                if (l_listfiles != "" && l_listfiles != "NULL")
                {
                    // Split returns at least one element for a non-empty string, so the do-while
                    // always has a button at index 0. Empty segments, such as one after a trailing
                    // "<br>", still become buttons.
                    string[] l_titles = l_listfiles.Split("<br>");
                    List<Button> kitaplar = new List<Button>();
                    foreach (string l_title in l_titles)
                    {
                        kitaplar.Add(DrawBook(l_title));
                    }

                    Grid gr = new Grid();
                    gr.VerticalOptions = LayoutOptions.FillAndExpand;
                    gr.HorizontalOptions = LayoutOptions.FillAndExpand;

                    gr.FlowDirection = FlowDirection.LeftToRight;
                    // w runs 0 to 3 before wrapping, so each row holds four buttons. With six
                    // titles, the first four fill row 0 and the last two take columns 0 and 1 of
                    // row 1.
                    short w = 0, j = 3, h = 0;
                    int s_j = 0;
                    do
                    {
                        gr.Children.Add(kitaplar[s_j], w, h);
                        if (w < j)
                        {
                            w++;
                        }
                        else
                        {
                            h++;
                            w = 0;
                        }
                        s_j++;
                    }
                    while (s_j < kitaplar.Count);

                    MainLayout.Children.Add(gr);
                }
                else
                {

                    await DisplayAlert("Hata", "Uygulama düzgün yüklenmemiş görünüyor, lütfen tek seferliğine uygulamayı internetle açın.", "X");

                }
            });




        }
        private Button DrawBook(string title)
        {
            Button kitap_buton = new Button()
            {
                Text = title,
                TextColor = Color.White,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold | FontAttributes.Italic,
                WidthRequest = 200,
                HeightRequest = 200,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Green,

                IsVisible = true
            };
            kitap_buton.Clicked += async (o, s) =>
            {
                if (CheckDataManager.isDownloading)
                {
                    // During a download, only the button whose title equals AppName, imported from
                    // WebsUtil, reopens the existing LoadingPage; any other button shows an alert.
                    if (title != AppName)
                    {
                        await Application.Current.MainPage.DisplayAlert("HATA", "Şuanda zaten bir yüklemedesiniz, yükleme bittikten sonra tekrar deneyin", "X");

                    }
                    else
                    {
                        if (lastLp != null)
                        {
                            await Navigation.PushModalAsync(lastLp);
                        }
                    }

                    return;
                }
                try
                {
                    lastLp = new LoadingPage(title);
                    await Navigation.PushModalAsync(lastLp);
                }
                catch (StackOverflowException exception)
                {
                    await this.DisplayAlert("HATA", exception.ToString(), "X");
                }
            };
            return kitap_buton;
        }
        /// <summary>
        /// When not in exam mode and not downloading, on the KitaplarSayfasi page it pops
        /// SecondPage to its root if that is the main page, clears openPages and returns false. On
        /// any other page it delegates to SecondPage.OnBackPressed and returns true. In every other
        /// case it returns false.
        /// </summary>
        public static async Task<bool> OnBackPressed()
        {
            return await Device.InvokeOnMainThreadAsync(async () =>
            {
                if (!SecondPage.sinavmod && !CheckDataManager.isDownloading)
                {
                    var st = Kitaplik_app.Current;
                    if (st?.sayfaTipi == SayfaTipi.KitaplarSayfasi)
                    {
                        if (Application.Current.MainPage is SecondPage sp)
                        {
                            await sp.Navigation.PopToRootAsync();
                        }
                        CloseAllOpenPages();
                        return false;
                    }

                    await SecondPage.OnBackPressed();
                    return true;
                }
                return false;
            });

        }
    }
}
