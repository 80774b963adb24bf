/*
 * Builds and runs the main library screen. The constructor creates the statistics switch, the
 * support buttons and the exam controls, then queues HerseyiCiz on the UI thread. HerseyiCiz wraps
 * every source test book as a TestKitabi_app and lays their buttons four to a row. It also creates
 * a two-grid page system, the statistics panel and five reusable question slots, and adds them to
 * SecondPage's main view. TestAccessories_Show switches between the book grid and the question
 * view, where soruCizimleriniGuncelle fills the slots from the current page of the selected test.
 * Much state is static and read through Current, the last instance built, so HerseyiCiz must
 * finish before paging, slot refresh or suankitk are used.
 */
using AndroidForm.SnRutilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AndroidForm
{
    public class Kitaplik_app
    {
        /// <summary>
        /// Holds one entry per source test book, added by Ekle_TestKitabi in source order.
        /// </summary>
        public List<TestKitabi_app> testkitaplari = new List<TestKitabi_app>();
        public string baslik = "";
        public double sayfa_label_arasi_yakinlik = 550;
        /// <summary>
        /// The constructor sets this to the new instance. Static members such as suankitk and
        /// istatistikGoster read state through it, so a newer instance replaces the one they see.
        /// </summary>
        public static Kitaplik_app Current;
        public static Button SinavYap;
        public static Button SinavBitir;
        public static Entry SinavSure;
        public Grid kitap_grid;
        public ScrollView scroll;
        Label sc_lbl;
        public static Grid sc_grid;
        public SecondPage anasayfa;
        Button biziDestekleyin;
        Button digerUygulamalarimiz;
        Button reklamsizKullanim;
        /// <summary>
        /// The statistics on/off switch is static and created once for the type. Its Toggled
        /// handler shows or clears the statistics panel.
        /// </summary>
        public static Switch sc = new Switch();
        public SayfaSistemi sayfaSistemi;
        /// <summary>
        /// These are the two page-control grids handed to SayfaSistemi. The first is added to the
        /// main view right after the book grid, and the second after the last question slot.
        /// </summary>
        public SayfaGrid[] sayfaGridler;
        public SayfaDongusuVerisi sayfaDongusuVerisi;
        public static int suankiTestKitabiNo = 0;
        /// <summary>
        /// Indexing the list throws if suankiTestKitabiNo is outside testkitaplari, and that
        /// includes the empty list before HerseyiCiz has run.
        /// </summary>
        public static TestKitabi_app suankitk { get { return Current.testkitaplari[suankiTestKitabiNo]; } }
        /// <summary>
        /// Counts the TestKitabi_app entries built so far. Each new entry is also given this value
        /// as its index before the increment.
        /// </summary>
        public int testKitabiSayisi = 0;
        /// <summary>
        /// These are the reusable question views, enfGoster of them, created in HerseyiCiz. A page
        /// shows its questions by refilling these views rather than building new ones.
        /// </summary>
        public List<soruCizim> soruCizimleri = new List<soruCizim>();


        public static Grid yanlis_sg;
        public static Grid dogru_sg;
        public static Label yanlis_s;
        public static Label dogru_s;
        public static Label NotTablosu;
        static StackLayout istatistik_lay;
        /// <summary>
        /// These statistic values are shared across instances. istatistikHesapla fills the counts
        /// and the comma-separated question numbers, and istatistikTemizle zeroes them.
        /// istatistik_Guncelle derives not_puan and ovgu and writes all of them to the labels.
        /// </summary>
        public static string ovgu = "";
        public static int not_puan = 0;
        public static int soru_sayisi = 0;
        public static int dogru_sayisi = 0;
        public static int yanlis_sayisi = 0;
        public static string dogru_sorular = "";
        public static string yanlis_sorular = "";
        /// <summary>
        /// Shows message under title with a single DEVAM button. Because the method is async void,
        /// callers cannot await the dialog closing.
        /// </summary>
        public async void cevabiGorOdulluYazdir(string message, string title, string accept, string cancel)
        {
            await Application.Current.MainPage.DisplayAlert(title, message, "DEVAM");
        }
        /// <summary>
        /// Offers the rewarded ad with İzle and İstemiyorum buttons. The text states
        /// SecondPage.odul_kullanim_hakki followed by the usage summary from
        /// SecondPage.kullanim_hakki_istatistik.
        /// </summary>
        public async void odulluReklamEkrani()
        {
            await Application.Current.MainPage.DisplayAlert("Süresi bitene kadar reklam izleyin, 1 günlük  |+" + SecondPage.odul_kullanim_hakki + "|  internetsiz kullanım hakkı kazanın!" + Environment.NewLine + SecondPage.kullanim_hakki_istatistik(), "ÖDÜLLÜ Reklam", "İzle", "İstemiyorum");
        }
        private void soruCizimleriniGoster(bool goster)
        {
            soruCizimleriniGuncelle();
            // Only the first enfGoster slots are touched, which matches the number created in
            // HerseyiCiz; the slots are refreshed first, which shows those that hold a question,
            // so they never show a question left over from another page or test.
            if (goster) return;
            for (int i = 0; i < enfGoster; i++)
            {
                soruCizimleri[i].Goster(goster);
            }
        }
        /// <summary>
        /// Fills slot soruCizimNo with question p_soruNo of the current test as text. soruCizimNo
        /// must be below the number of slots, enfGoster.
        /// </summary>
        public void soruCiziminiGuncelle_Txt(int soruCizimNo, int p_soruNo)
        {
            soruCizimleri[soruCizimNo].soruAyarla_Txt(p_soruNo);
        }
        /// <summary>
        /// This is the image variant of soruCiziminiGuncelle_Txt, with the same slot index rule.
        /// </summary>
        public void soruCiziminiGuncelle_Resimli(int soruCizimNo, int p_soruNo)
        {
            soruCizimleri[soruCizimNo].soruAyarla_Resimli(p_soruNo);
        }
        /// <summary>
        /// Runs after an exam starts, and only when the selected book has a test. It clears the
        /// recorded answers, then redraws the visible slots from the reset questions, then zeroes
        /// the statistics counters, so the slots never show answers from before the exam.
        /// </summary>
        private void SinavSifirlamasi()
        {
            if (suankitk.test != null)
            {
                sorucevapSifirla(suankitk.test);
                soruCizimleriniGuncelle();
                istatistikTemizle(suankitk.test);
            }
        }
        /// <summary>
        /// Fixed at 5. It is both the number of question slots created and the per-page count given
        /// to the page system, for books and for questions alike.
        /// </summary>
        public static int enfGoster
        {
            get { return 5; }
        }
        /// <summary>
        /// Hands view to SecondPage.AddToMainView. HerseyiCiz calls it once per view it adds.
        /// </summary>
        public static void AddToMainViewList(View view, Thickness margin)
        {
            SecondPage.AddToMainView(view);
        }
        /// <summary>
        /// Builds only the controls that need no test data, then queues HerseyiCiz. The constructor
        /// therefore returns before the books, the page system and the statistics panel exist.
        /// </summary>
        public Kitaplik_app(SecondPage anasayfa, ScrollView p_scroll, string p_baslik, int sayfa_basi_kitap)
        {
            // Set first so that any static member reached during construction sees this instance.
            Current = this;
            this.anasayfa = anasayfa;
            scroll = p_scroll;
            baslik = p_baslik;

            // Control strip for the test view. Its RightToLeft flow puts column 0 at the right
            // edge, holding the support buttons. Column 1 holds the statistics title and switch,
            // and column 2 the exam minutes entry with the start and finish buttons. The children
            // are placed in HerseyiCiz, and Goster_testler shows the strip.
            sc_grid = new Grid();
            sc_grid.IsVisible = false;
            sc_grid.FlowDirection = FlowDirection.RightToLeft;
            ColumnDefinition cdef1 = new ColumnDefinition();
            ColumnDefinition cdef2 = new ColumnDefinition();
            ColumnDefinition cdef3 = new ColumnDefinition();
            sc_grid.ColumnDefinitions.Add(cdef1);
            sc_grid.ColumnDefinitions.Add(cdef2);
            sc_grid.ColumnDefinitions.Add(cdef3);
            cdef1.Width = new GridLength(35, GridUnitType.Absolute);
            cdef2.Width = new GridLength(50, GridUnitType.Absolute);
            cdef3.Width = new GridLength(30, GridUnitType.Absolute);
            RowDefinition rdef1 = new RowDefinition();
            RowDefinition rdef2 = new RowDefinition();
            RowDefinition rdef3 = new RowDefinition();
            rdef1.Height = new GridLength(25, GridUnitType.Absolute);
            rdef2.Height = new GridLength(50, GridUnitType.Absolute);
            rdef3.Height = new GridLength(25, GridUnitType.Absolute);
            sc_grid.RowDefinitions.Add(rdef1);
            sc_grid.RowDefinitions.Add(rdef2);
            sc_grid.RowDefinitions.Add(rdef3);
            sc_lbl = new Label();
            sc_lbl.FontAttributes = FontAttributes.Bold;
            sc_lbl.FontSize = 25;
            sc_lbl.TextColor = Color.LightBlue;
            sc_lbl.Text = "İSTATİSTİK";
            sc_lbl.HorizontalOptions = LayoutOptions.Center;
            sc.OnColor = Color.Orange;
            sc.HorizontalOptions = LayoutOptions.Center;
            sc.Toggled += (s, e) =>
            {

                anasayfa.ReklamGoster();
                istatistikGoster(this, sc.IsToggled);



            };
            // The handler is attached before this assignment, so switching from off to on raises
            // Toggled. While istatistik_lay is still null, istatistikGoster returns without
            // effect.
            sc.IsToggled = true;

            biziDestekleyin = new Button()
            {
                BackgroundColor = SecondPage.biziDestekleyinBackgroundRengi,
                TextColor = SecondPage.biziDestekleyinTextRengi,
                Text = "Bizi Destekleyin",
                FontAttributes = FontAttributes.Bold,
                CornerRadius = 5,
                WidthRequest = 75,
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            biziDestekleyin.Clicked += (s, e) =>
            {
                // AskForAction receives two callbacks. The first opens this app's store listing
                // through a market: URI built from AppInfo.PackageName, and the second shows
                // SecondPage.IBAN_bilgi in an alert.
                Alerts_util.AskForAction(async () =>
                {
                    await Launcher.OpenAsync(new Uri("market://details?id=" + AppInfo.PackageName));

                }, () =>
                {
                    Application.Current.MainPage.DisplayAlert("BAĞIŞ", SecondPage.IBAN_bilgi, "X");
                }, "Emeğimizin karşılığı olarak bize 5 YILDIZ verin veya daha az reklam görmek için BAĞIŞ yaparak bizi destekleyin", "PANEL", "YILDIZ VER", "BAĞIŞ YAP");
            };

            digerUygulamalarimiz = new Button()
            {
                BackgroundColor = SecondPage.biziDestekleyinBackgroundRengi,
                TextColor = SecondPage.biziDestekleyinTextRengi,
                Text = "Diğer Uygulamalarımız",
                FontAttributes = FontAttributes.Bold,
                CornerRadius = 5,
                WidthRequest = 75,
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            digerUygulamalarimiz.Clicked += (s, e) =>
            {

                // Opens the developer's store page, built from SecondPage.developer_id.
                Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/developer?id=" + SecondPage.developer_id));


            };
            reklamsizKullanim = new Button()
            {
                BackgroundColor = Color.Yellow,
                TextColor = Color.Black,
                Text = "Sınırsız İnternetsiz ve Reklamsız Kullanım",
                FontAttributes = FontAttributes.Bold,
                CornerRadius = 5,
                WidthRequest = 100,
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            reklamsizKullanim.Clicked += (s, e) =>
            {

                anasayfa.ReklamsizKullanimSor();

            };

            Entry tb = new Entry()
            {
                BackgroundColor = Color.White,
                TextColor = Color.Black,
                PlaceholderColor = SecondPage.kitapButonRengi,
                Placeholder = "(Dakika?)",
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The entry is stored in the static SinavSure and is also captured as tb by the start
            // handler below.
            SinavSure = tb;
            SinavYap = new Button()
            {
                BackgroundColor = SecondPage.kitapButonRengi,
                TextColor = SecondPage.biziDestekleyinTextRengi,
                Text = "Sınav Başlat",
                FontAttributes = FontAttributes.Bold,
                CornerRadius = 5,
                WidthRequest = 75,
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            SinavYap.Clicked += (s, e) =>
            {
                anasayfa.ReklamGoster();
                int dakika = 0;
                // Text that is empty or not a whole number leaves dakika at 0, so it takes the
                // same path as an entered 0.
                int.TryParse(tb.Text, out dakika);
                // A nonzero duration starts the exam through SecondPage.SinavYap and then resets
                // the current test. With 0, SecondPage.sinavmod picks the message: either an exam
                // is already running, or the user is asked to enter minutes and the entry is
                // focused.
                if (dakika != 0)
                {
                    SecondPage.SinavYap(dakika);
                    SinavSifirlamasi();
                }
                else
                {
                    if (SecondPage.sinavmod)
                    {
                        Application.Current.MainPage.DisplayAlert("SINAV", "Sınav zaten başladı ve süreniz azalıyor..!", "X");
                    }
                    else
                    {
                        Application.Current.MainPage.DisplayAlert("Sınav Başlatılamadı", "Lütfen \"SINAV BAŞLAT\" butonunun üzerindeki boş alana tıklayıp DAKİKA olarak bir sınav süresi girin ", "X");
                        tb.Focus();
                    }


                }


            };
            SinavBitir = new Button()
            {
                BackgroundColor = SecondPage.kitapButonRengi,
                TextColor = SecondPage.biziDestekleyinTextRengi,
                Text = "Sınavı Bitir",
                FontAttributes = FontAttributes.Bold,
                CornerRadius = 5,
                WidthRequest = 75,
                HeightRequest = 25,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            SinavBitir.Clicked += (s, e) =>
            {
                SecondPage.SinaviBitir();
            };


            // Drawing is queued rather than run inline, and the books page is shown only once
            // HerseyiCiz reports true.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await HerseyiCiz())
                {
                    TestAccessories_Show(SayfaTipi.KitaplarSayfasi);
                }
            });
        }
        /// <summary>
        /// Builds every data-dependent view on the UI thread and returns true when done. The order
        /// matters. Books come first because testKitabiSayisi and each kitapcik feed the grid and
        /// the page system. istatistik_Ciz must run before istatistik_lay is added.
        /// </summary>
        async Task<bool> HerseyiCiz()
        {
            return await Device.InvokeOnMainThreadAsync<bool>(() =>
           {
               // Source book i becomes tk_no i of the new entry.
               for (int i = 0; i < UygulamaOlusturucu.kaynakKitaplik.testKitabiSayisi; i++)
               {
                   TestKitabi tk = UygulamaOlusturucu.kaynakKitaplik.testKitaplari[i];
                   Ekle_TestKitabi(tk, i);
               }
               kitap_grid = new Grid();
               kitap_grid.VerticalOptions = LayoutOptions.FillAndExpand;
               kitap_grid.HorizontalOptions = LayoutOptions.FillAndExpand;
               kitap_grid.FlowDirection = FlowDirection.RightToLeft;



               // Creates cd_count fixed columns of 100 units and rd_count star rows, enough to
               // hold every book.
               for (int i = 0; i < cd_count; i++)
               {
                   ColumnDefinition cdef = new ColumnDefinition();
                   kitap_grid.ColumnDefinitions.Add(cdef);
                   cdef.Width = new GridLength(100, GridUnitType.Absolute);

               };
               for (int i = 0; i < rd_count; i++)
               {
                   RowDefinition rdef = new RowDefinition();
                   kitap_grid.RowDefinitions.Add(rdef);
                   rdef.Height = new GridLength(50, GridUnitType.Star);
               };
               x_limit = 0;
               y_limit = 0;
               // Books fill a row before moving down. With 10 books and 4 columns, indexes 0–3 go
               // to row 0 and 4–7 to row 1. Indexes 8 and 9 take columns 0 and 1 of row 2, and
               // RightToLeft flow makes column 0 the rightmost.
               for (int i = 0; i < testKitabiSayisi; i++)
               {
                   this.kitap_grid.Children.Add(testkitaplari[i].kitapcik, x_limit, y_limit);
                   x_limit += 1;
                   if (x_limit > cd_count - 1)
                   {
                       x_limit = 0;
                       y_limit += 1;
                   }
               }

               //SAYFA OLUSTURUCU
               SayfaGrid sayfa1 = new SayfaGrid();
               SayfaGrid sayfa2 = new SayfaGrid();
               // Built from the book count and enfGoster. Its icerik_sayisi and enf_icerik seed
               // the first Guncelle call below.
               sayfaDongusuVerisi = new SayfaDongusuVerisi(testKitabiSayisi, enfGoster);
               sayfaGridler = new SayfaGrid[2];
               sayfaGridler[0] = sayfa1;
               sayfaGridler[1] = sayfa2;

               // SayfaGeri and SayfaGec are passed in as the page-change callbacks.
               sayfaSistemi = new SayfaSistemi(sayfaDongusuVerisi, sayfaGridler, SayfaGeri, SayfaGec);
               sayfaSistemi.Guncelle(sayfaDongusuVerisi.icerik_sayisi, sayfaDongusuVerisi.enf_icerik);

               sc_grid.Children.Add(sc_lbl, 1, 0);
               sc_grid.Children.Add(sc, 1, 1);
               sc_grid.Children.Add(biziDestekleyin, 0, 0);
               sc_grid.Children.Add(digerUygulamalarimiz, 0, 1);
               sc_grid.Children.Add(reklamsizKullanim, 0, 2);
               sc_grid.Children.Add(SinavSure, 2, 0);
               sc_grid.Children.Add(SinavYap, 2, 1);
               sc_grid.Children.Add(SinavBitir, 2, 2);
               istatistik_Ciz();


               AddToMainViewList(kitap_grid, new Thickness(0, 10, 0, 0));
               AddToMainViewList(sayfa1, new Thickness(0, 10, 0, 0));

               AddToMainViewList(sc_grid, new Thickness(0, 75, 0, 0));
               AddToMainViewList(istatistik_lay, new Thickness(0, 150, 0, 0));

               int startY = 300;
               int t_hght = 50;
               int fn = startY;
               // Each slot is created hidden. It appears only when soruCizimleriniGuncelle gives
               // it a question.
               for (int i = 0; i < enfGoster; i++)
               {
                   int locY = startY + (i + 1) * t_hght;
                   soruCizimleri.Add(new soruCizim(this));
                   soruCizimleri[i].Goster(false);
                   AddToMainViewList(soruCizimleri[i].soruCizimView, new Thickness(0, locY, 0, 0));
                   fn = locY;
               }
               AddToMainViewList(sayfa2, new Thickness(0, fn, 0, 0));
               return true;
           });
        }
        /// <summary>
        /// Wraps one source book as a TestKitabi_app and passes testKitabiSayisi, read before the
        /// increment, as its index. That index therefore equals the entry's position in
        /// testkitaplari. tk_no keeps the source index, and the two match when HerseyiCiz fills an
        /// empty list.
        /// </summary>
        public void Ekle_TestKitabi(TestKitabi tk, int tk_no)
        {
            TestKitabi_app testkitabi_app = new TestKitabi_app(testKitabiSayisi, this, tk_no, tk.dersAdi, tk.soruTip, tk.testler, tk.testSayisi);
            testkitaplari.Add(testkitabi_app);
            testKitabiSayisi++;
        }
        int cd_count
        {
            get
            {
                return 4;
            }
        }
        /// <summary>
        /// Decimal division keeps the fraction so rd_count can round up. 9 books / 4 = 2.25, which
        /// gives 3 rows; integer division would give 2 and leave the ninth book without a row.
        /// </summary>
        decimal ortalama_SatirSutun
        {
            get { return (decimal)testKitabiSayisi / cd_count; }
        }
        /// <summary>
        /// Zero books give 0 rows.
        /// </summary>
        int rd_count
        {
            get
            {
                return (int)Math.Ceiling(ortalama_SatirSutun);
            }
        }

        int x_limit = 0;
        int y_limit = 0;
        /// <summary>
        /// Records the last view chosen through TestAccessories_Show.
        /// </summary>
        public SayfaTipi sayfaTipi { get; private set; }
        /// <summary>
        /// Switches between the books view and the test view. Each case sizes the page system for
        /// what it will page through (book count or question count, enfGoster per page), then shows
        /// one side and hides the other.
        /// </summary>
        public void TestAccessories_Show(SayfaTipi sayfaTipi)
        {
            this.sayfaTipi = sayfaTipi;
            switch (sayfaTipi)
            {
                case SayfaTipi.KitaplarSayfasi:
                    // Guncelle returns the page system to keep using, so its result replaces the
                    // field.
                    sayfaSistemi = sayfaSistemi.Guncelle(testKitabiSayisi, enfGoster);
                    this.sayfaSistemi.Goster(false);
                    this.Goster_testler(false);
                    this.Goster(true);
                    break;
                case SayfaTipi.TestSayfasi:
                    this.Goster(false);
                    // Requires a selected test, because suankitk.test is dereferenced for its
                    // question count.
                    sayfaSistemi = sayfaSistemi.Guncelle(suankitk.test.soruSayisi, enfGoster);
                    this.sayfaSistemi.Goster(true);
                    this.Goster_testler(true);
                    break;
                default:
                    break;
            }
            // Either view starts at the top of the scroll area.
            scroll.ScrollToAsync(0, 0, false);

        }
        static GridLength istatistik_grid_defHeight { get { return new GridLength(100, GridUnitType.Star); } }



        /// <summary>
        /// Creates the statistics panel. The correct and wrong labels each sit in a one-cell
        /// RightToLeft grid with their own SecondPage colours, and the grade label starts as plain
        /// "NOT: " until istatistik_Guncelle computes a grade. Assigning the static labels and
        /// istatistik_lay here is what stops the statistics methods from returning early.
        /// </summary>
        void istatistik_Ciz()
        {
            dogru_s = new Label();
            yanlis_s = new Label();
            NotTablosu = new Label();

            istatistik_lay = new StackLayout()
            {
                IsVisible = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            yanlis_s.LineBreakMode = LineBreakMode.WordWrap;
            yanlis_s.FontSize = 33;
            dogru_s.LineBreakMode = LineBreakMode.WordWrap;
            dogru_s.FontSize = 33;
            NotTablosu.LineBreakMode = LineBreakMode.WordWrap;
            NotTablosu.FontSize = 33;
            NotTablosu.HeightRequest = 130;
            NotTablosu.HorizontalTextAlignment = TextAlignment.Center;
            NotTablosu.VerticalTextAlignment = TextAlignment.Center;

            dogru_s.Text = string.Format("Doğru Sayısı = " + dogru_sayisi + "\n" + "Doğru Sorular (Soru No): " + dogru_sorular + "\n");
            yanlis_s.Text = string.Format("Yanlış Sayısı = " + yanlis_sayisi + "\n" + "Yanlış Sorular (Soru No): " + yanlis_sorular + "\n");
            NotTablosu.Text = "NOT: ";

            //GRİD
            yanlis_sg = new Grid();
            yanlis_sg.FlowDirection = FlowDirection.RightToLeft;
            ColumnDefinition cdef = new ColumnDefinition();
            yanlis_sg.ColumnDefinitions.Add(cdef);
            RowDefinition rdef = new RowDefinition();
            yanlis_sg.RowDefinitions.Add(rdef);
            yanlis_sg.Children.Add(yanlis_s);

            dogru_sg = new Grid();
            dogru_sg.FlowDirection = FlowDirection.RightToLeft;
            ColumnDefinition cdef1 = new ColumnDefinition();
            dogru_sg.ColumnDefinitions.Add(cdef1);
            RowDefinition rdef1 = new RowDefinition();
            dogru_sg.RowDefinitions.Add(rdef1);
            dogru_sg.Children.Add(dogru_s);



            dogru_sg.BackgroundColor = SecondPage.istatistikDogruBackgroundRengi;
            dogru_s.TextColor = SecondPage.istatistikDogruTextRengi;

            yanlis_sg.BackgroundColor = SecondPage.istatistikYanlisBackgroundRengi;
            yanlis_s.TextColor = SecondPage.istatistikYanlisTextRengi;

            NotTablosu.BackgroundColor = SecondPage.istatistikNotBackgroundRengi;
            NotTablosu.TextColor = SecondPage.istatistikNotTextRengi;


            yanlis_s.HorizontalOptions = LayoutOptions.FillAndExpand;
            dogru_s.VerticalOptions = LayoutOptions.FillAndExpand;
            yanlis_sg.HorizontalOptions = LayoutOptions.FillAndExpand;
            yanlis_sg.VerticalOptions = LayoutOptions.FillAndExpand;

            dogru_sg.HorizontalOptions = LayoutOptions.FillAndExpand;
            dogru_sg.VerticalOptions = LayoutOptions.FillAndExpand;

            NotTablosu.HorizontalOptions = LayoutOptions.FillAndExpand;
            NotTablosu.VerticalOptions = LayoutOptions.FillAndExpand;

            cdef.Width = new GridLength(100, GridUnitType.Absolute);
            rdef.Height = new GridLength(1000, GridUnitType.Star);

            cdef1.Width = new GridLength(100, GridUnitType.Absolute);
            rdef1.Height = new GridLength(1000, GridUnitType.Star);




            // The panel shows correct, wrong and grade in this top-to-bottom order, since
            // StackLayout stacks vertically by default.
            istatistik_lay.Children.Add(dogru_sg);
            istatistik_lay.Children.Add(yanlis_sg);
            istatistik_lay.Children.Add(NotTablosu);


        }

        /// <summary>
        /// Rewrites the three labels from the static counters. The grade is the share of answered
        /// questions that are correct, as a percentage rounded up. It earns one star per full 20
        /// points.
        /// </summary>
        public void istatistik_Guncelle()
        {
            // There is nothing to update before istatistik_Ciz has built the labels.
            if (istatistik_lay == null) return;

            ovgu = "";


            dogru_s.Text = string.Format("Doğru Sayısı = " + dogru_sayisi + "\n" + "Doğru Sorular (Soru No): " + dogru_sorular + "\n");

            yanlis_s.Text = string.Format("Yanlış Sayısı = " + yanlis_sayisi + "\n" + "Yanlış Sorular (Soru No): " + yanlis_sorular + "\n");

            not_puan = 0;
            int cevaplanan_sayisi = dogru_sayisi + yanlis_sayisi;
            // With no correct answer or a zero question count, the grade stays 0 with no stars.
            // Requiring a correct answer also keeps cevaplanan_sayisi above zero for the division.
            if (dogru_sayisi > 0 && soru_sayisi > 0)
            {
                // With 2 correct and 1 wrong: ceil(100/3*2) = ceil(66.67) = 67, and 67/20 = 3
                // stars. 7 of 10 gives 70 and 3 stars, and 100 gives 5.
                not_puan = (int)Math.Ceiling(100d / cevaplanan_sayisi * dogru_sayisi);
                for (int i = 0; i < not_puan / 20; i++)
                {
                    ovgu = ovgu + "★";
                }
            }
            NotTablosu.Text = "NOT: " + not_puan + ovgu;
        }
        /// <summary>
        /// Clears the test's recorded correct and wrong lists and calls Sifirla on every question.
        /// Like the other statistics methods, it does nothing before istatistik_Ciz has run.
        /// </summary>
        public void sorucevapSifirla(Test_app t)
        {
            if (istatistik_lay == null) return;
            t.dogruSorular.Clear();
            t.yanlisSorular.Clear();
            foreach (Soru soru in t.sorular_)
            {
                soru.Sifirla();
            }
        }
        /// <summary>
        /// Zeroes the counters while setting soru_sayisi to tt's question count, or 0 for null,
        /// then redraws, which leaves the grade at 0. The test's own answer lists are left as they
        /// are; sorucevapSifirla clears those.
        /// </summary>
        public void istatistikTemizle(Test_app tt)
        {
            if (istatistik_lay == null) return;
            soru_sayisi = tt != null ? tt.sorular_.Count : 0;
            dogru_sayisi = 0;
            yanlis_sayisi = 0;
            dogru_sorular = "";
            yanlis_sorular = "";
            not_puan = 0;
            ovgu = "";
            istatistik_Guncelle();

        }
        /// <summary>
        /// Rebuilds the counters from the current test's answer lists, so suankitk.test must be
        /// set. Each list is sorted as an array before joining, so the labels read in ascending
        /// order: answers recorded as 7, 2, 5 show as "2, 5, 7".
        /// </summary>
        public void istatistikHesapla()
        {


            int[] dogrular = suankitk.test.dogruSorular.ToArray();
            Array.Sort(dogrular);

            int[] yanlislar = suankitk.test.yanlisSorular.ToArray();
            Array.Sort(yanlislar);

            soru_sayisi = suankitk.test.sorular_.Count;
            dogru_sayisi = suankitk.test.dogruSorular.Count;
            yanlis_sayisi = suankitk.test.yanlisSorular.Count;
            dogru_sorular = string.Join(", ", dogrular);
            yanlis_sorular = string.Join(", ", yanlislar);

            istatistik_Guncelle();
        }
        /// <summary>
        /// Maps the current page to a range of question indexes and refreshes the slots. With
        /// suankisayfa counted from 1, the range runs from enf_icerik*(page-1) up to
        /// enf_icerik*page; page 3 at 5 per page covers 10–14. For a 12-question test, slots 0 and
        /// 1 take questions 10 and 11. The slot index i - kitap_basla reaches enf_icerik-1, so
        /// enf_icerik must not exceed the slots built in HerseyiCiz.
        /// </summary>
        public void soruCizimleriniGuncelle()
        {
            int kitap_basla = sayfaSistemi.enf_icerik * sayfaSistemi.suankisayfa - sayfaSistemi.enf_icerik;
            int kitap_bit = kitap_basla + sayfaSistemi.enf_icerik;
            // Slots past the test's last question are hidden and not filled; before a test is
            // chosen every slot is.
            int soruSayisi = suankitk.test == null ? 0 : suankitk.test.soruSayisi;
            for (int i = kitap_basla; i < kitap_bit; i++)
            {
                soruCizimleri[i - kitap_basla].Goster(i < soruSayisi);
            }
            kitap_bit = Math.Min(kitap_bit, soruSayisi);
            string soruTip = suankitk.soruTip;
            // soruTip chooses the fill method. Any value other than Txt or Resimli leaves the
            // visible slots with their earlier content.
            switch (soruTip)
            {
                case "Txt":
                    for (int i = kitap_basla; i < kitap_bit; i++)
                    {
                        soruCiziminiGuncelle_Txt(i - kitap_basla, i);
                    }
                    break;
                case "Resimli":
                    for (int i = kitap_basla; i < kitap_bit; i++)
                    {
                        soruCiziminiGuncelle_Resimli(i - kitap_basla, i);
                    }
                    break;
                default: break;
            }
        }
        /// <summary>
        /// Shows or hides what belongs to the test view: the question slots, the control strip and
        /// the statistics.
        /// </summary>
        void Goster_testler(bool goster)
        {
            soruCizimleriniGoster(goster);



            //istatistik
            if (istatistik_lay != null)
            {

                // The statistics follow both the switch and goster, so the switch being on never
                // shows them on the books page. Hiding goes through istatistikGoster, which zeroes
                // the counters.
                sc_grid.IsVisible = goster;
                istatistikGoster(this, (sc.IsToggled && goster));
            }
            SecondPage.siteAyarGuncellemeAl();
        }

        /// <summary>
        /// Only the book grid is affected. TestAccessories_Show pairs this with Goster_testler so
        /// that one side is visible at a time.
        /// </summary>
        public void Goster(bool goster)
        {
            this.kitap_grid.IsVisible = goster;
        }
        /// <summary>
        /// Callback handed to SayfaSistemi, with the same body as SayfaGec. The slots are redrawn
        /// from sayfaSistemi.suankisayfa, so which questions appear depends on that value alone.
        /// </summary>
        public void SayfaGeri()
        {
            anasayfa.ReklamGoster();
            SecondPage.siteAyarGuncellemeAl();
            scroll.ScrollToAsync(0, 0, false);

            soruCizimleriniGuncelle();
        }
        /// <summary>
        /// Forward counterpart of SayfaGeri.
        /// </summary>
        public void SayfaGec()
        {
            anasayfa.ReklamGoster();
            SecondPage.siteAyarGuncellemeAl();
            scroll.ScrollToAsync(0, 0, false);

            soruCizimleriniGuncelle();

        }
        /// <summary>
        /// Static, so that the switch handler and Goster_testler can share it. Showing recalculates
        /// from the current test and so needs suankitk.test set; hiding zeroes the counters through
        /// istatistikTemizle.
        /// </summary>
        static void istatistikGoster(Kitaplik_app kt, bool goster)
        {
            if (istatistik_lay == null) return;
            istatistik_lay.IsVisible = goster;
            if (goster)
            {
                kt.istatistikHesapla();
            }
            else
            {

                kt.istatistikTemizle(suankitk.test);
            }
        }

    }
}
