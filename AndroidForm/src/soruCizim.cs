/*
 * Builds and drives one question screen: the constructor creates a number label, a text label, an
 * image, a grid of answer buttons with matching value labels and a reveal button, then stacks them
 * into soruCizimView. soruAyarla_Resimli and soruAyarla_Txt load question p_soruNo from
 * Kitaplik_app.suankitk.test. Resimli rebuilds the grid as one row of buttons under the image, and
 * Txt rebuilds it as one button and text pair per row. Both store the question index, correct
 * answer and given answer in fields that the click handlers read later. sifirla blanks the display
 * and makes answer clicks do nothing until the next load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidForm.JalteTro;

using Xamarin.Forms;
using AndroidForm.SnRutilities;

namespace AndroidForm
{
    public class soruCizim
    {
        public SoruCizimView soruCizimView;
        /// <summary>
        /// Zero-based index into sorular_, set to soru_no - 1. The answer handlers fetch the
        /// question through it, so soru_no is expected to be the list index plus one.
        /// </summary>
        int soru_id;
        Kitaplik_app kt;
        /// <summary>
        /// Option letters, indexed by option number in the constructor, so an s1k_sayisi above five
        /// would throw there.
        /// </summary>
        static string[] cevap_siklari = new string[] { "A", "B", "C", "D", "E" };
        Label soru_no;
        Label soru;
        /// <summary>
        /// Parallel lists: entry i of soru_cevaplar is the button for option i, and entry i of
        /// soru_degerler is that option's text label.
        /// </summary>
        List<Button> soru_cevaplar;
        List<Label> soru_degerler;
        Grid layout_cevaplar;
        Xamarin.Forms.Image image;
        Button cevabi_gor;

        /// <summary>
        /// Filled by the soruAyarla methods; dogru_cevap is what the reveal button shows.
        /// </summary>
        Cevap dogru_cevap;
        Cevap secili_cevap;
        public void Goster(bool goster)
        {
            soruCizimView.IsVisible = goster;
        }

        /// <summary>
        /// Clears texts, image, stored answers and value texts. The empty soru_no.Text makes answer
        /// clicks a no-op until a soruAyarla method runs again. Visibility and grid children are
        /// left as they are.
        /// </summary>
        public void sifirla()
        {
            soru_no.Text = "";
            soru.Text = "";
            image.Source = null;
            dogru_cevap = Cevap.Bos;
            secili_cevap = Cevap.Bos;
            foreach (Label degerlerim in soru_degerler)
            {
                degerlerim.Text = string.Empty;
            }
        }

        public void soruAyarla_Resimli(int p_soruNo)
        {
            // Only an upper bound is checked; an index at or past soruSayisi leaves the previous
            // question on screen unchanged.
            if (p_soruNo < Kitaplik_app.suankitk.test.soruSayisi)
            {

                Soru _soru = Kitaplik_app.suankitk.test.sorular_[p_soruNo];
                soru_id = _soru.soru_no - 1;
                soru_no.Text = "(" + _soru.soru_no.ToString() + ")" + "-";
                dogru_cevap = _soru.dogru_cevap;
                secili_cevap = _soru.verilen_cevap;

                soru.Text = string.Empty;
                soru.IsVisible = false;

                // The factory builds a new MemoryStream over soru_resim_bytes whenever the image
                // source asks for the stream.
                image.Source = ImageSource.FromStream(() => { return (new System.IO.MemoryStream(_soru.soru_resim_bytes)); });
                image.IsVisible = true;
                image.WidthRequest = 512;
                image.HeightRequest = 512;
                layout_cevaplar.HorizontalOptions = LayoutOptions.Start;
                foreach (Label values in soru_degerler)
                    values.IsVisible = false;

                // Clearing removes controls placed by either layout, so the Contains check below
                // finds nothing and every button is re-added.
                layout_cevaplar.Children.Clear();


                for (int i = 0; i < UygulamaOlusturucu.s1k_sayisi; i++)
                {
                    soru_degerler[i].Margin = new Thickness(0);

                    // Auto sizes replace the Star sizes set by the constructor. This work does not
                    // depend on i, so repeating it per option gives the same result.
                    foreach (ColumnDefinition cd in layout_cevaplar.ColumnDefinitions)
                    {
                        cd.Width = GridLength.Auto;
                    }
                    for (int k = 0; k < layout_cevaplar.RowDefinitions.Count; k++)
                    {
                        layout_cevaplar.RowDefinitions[k].Height = GridLength.Auto;
                    }
                    if (!layout_cevaplar.Children.Contains(soru_cevaplar[i]))
                        layout_cevaplar.Children.Add(soru_cevaplar[i], i, 0);

                    // Each button is first reset to the default colour, and then only the one
                    // whose letter matches the given answer is coloured by Boya. This keeps a
                    // highlight from the previous question from remaining.
                    soru_cevaplar[i].BackgroundColor = SecondPage.s1k_varsayilanRengi;
                    if (_soru.verilen_cevap.ToString() == soru_cevaplar[i].Text)
                    {
                        _soru.Boya(soru_cevaplar[i]);
                    }
                }
            }
        }

        public void soruAyarla_Txt(int p_soruNo)
        {
            if (p_soruNo < Kitaplik_app.suankitk.test.soruSayisi)
            {

                Soru soru_ = Kitaplik_app.suankitk.test.sorular_[p_soruNo];
                soru_id = soru_.soru_no - 1;
                soru_no.Text = "(" + soru_.soru_no.ToString() + ")" + "-";
                dogru_cevap = soru_.dogru_cevap;
                secili_cevap = soru_.verilen_cevap;
                // Zero size together with hiding takes the image out of the text layout.
                image.WidthRequest = 0;
                image.HeightRequest = 0;
                image.IsVisible = false;

                soru.Text = soru_.soru;
                soru.IsVisible = true;
                // Only the vertical option is set here; a Start horizontal option left by
                // soruAyarla_Resimli stays in place.
                layout_cevaplar.VerticalOptions = LayoutOptions.Start;

                foreach (Label values in soru_degerler)
                    values.IsVisible = true;

                layout_cevaplar.Children.Clear();


                for (int i = 0; i < UygulamaOlusturucu.s1k_sayisi; i++)
                {
                    soru_degerler[i].HorizontalTextAlignment = TextAlignment.Start;
                    soru_degerler[i].VerticalTextAlignment = TextAlignment.Start;
                    soru_degerler[i].FontSize = 16;
                    soru_degerler[i].FontAttributes = FontAttributes.Bold;
                    // degerler needs at least s1k_sayisi entries, one per option, or this indexing
                    // throws.
                    soru_degerler[i].Text = soru_.degerler[i];
                    soru_degerler[i].TextColor = SecondPage.s1k_degerTextRengi;
                    soru_degerler[i].LineBreakMode = LineBreakMode.WordWrap;
                    foreach (RowDefinition rd in layout_cevaplar.RowDefinitions)
                    {

                        rd.Height = GridLength.Auto;
                    }
                    for (int k = 0; k < layout_cevaplar.ColumnDefinitions.Count; k++)
                    {
                        layout_cevaplar.ColumnDefinitions[k].Width = GridLength.Auto;
                    }

                    // Option i takes row i, with the button in column 0 and its text in column 1,
                    // giving a vertical list; option C (i = 2) lands in row 2.
                    layout_cevaplar.Children.Add(soru_cevaplar[i], 0, i);

                    layout_cevaplar.Children.Add(soru_degerler[i], 1, i);
                    // The 27 top margin shifts each option text down inside its row, next to its
                    // 75-high button.
                    soru_degerler[i].Margin = new Thickness(0, 27, 0, 0);
                    soru_cevaplar[i].BackgroundColor = SecondPage.s1k_varsayilanRengi;
                    if (soru_.verilen_cevap.ToString() == soru_cevaplar[i].Text)
                    {
                        soru_.Boya(soru_cevaplar[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Needs p_kt for ads and statistics. Builds every control once; the soruAyarla methods
        /// later only rearrange and refill them.
        /// </summary>
        public soruCizim(Kitaplik_app p_kt)
        {
            soruCizimView = new SoruCizimView();
            kt = p_kt;
            soru_cevaplar = new List<Button>();
            soru_degerler = new List<Label>();
            layout_cevaplar = new Grid();
            soru_no = new Label()
            {
                Text = "()" + "-",
                TextColor = SecondPage.soruNoRenk,
                FontSize = 20
            };
             soru = new Label()
             {
                 BackgroundColor = SecondPage.soruBackgroundRengi,
                 Text = "",
                 TextColor = SecondPage.soruTextRengi,
                 FontSize=19,
                 LineBreakMode = LineBreakMode.WordWrap
             };
            image = new Xamarin.Forms.Image()
            {
                WidthRequest = 512,
                HeightRequest = 512
            };
            // Each pass makes one option button and its value label, and adds two Star columns and
            // one Star row. For n options that gives 2n columns and n rows until a soruAyarla
            // method switches them to Auto.
            for (int i = 0; i < UygulamaOlusturucu.s1k_sayisi; i++)
            {
                Button soru_cevap = new Button()
                {
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                    Text = cevap_siklari[i],
                    TextColor = SecondPage.s1k_cevapTextRengi,
                    CornerRadius = 49,
                    BackgroundColor = SecondPage.s1k_varsayilanRengi,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 75,
                    HeightRequest = 75
                };

                Cevap cevap = Cevap.Bos;
                // cevap and soru_cevap are declared inside the loop, so each click handler below
                // captures its own option's letter value and button.
                Enum.TryParse(soru_cevap.Text, out cevap);

                ColumnDefinition c = new ColumnDefinition();
                c.Width = GridLength.Star;
                layout_cevaplar.ColumnDefinitions.Add(c);

                ColumnDefinition cc = new ColumnDefinition();
                cc.Width = GridLength.Star;
                layout_cevaplar.ColumnDefinitions.Add(cc);

                RowDefinition rf = new RowDefinition();
                rf.Height = GridLength.Star;
                layout_cevaplar.RowDefinitions.Add(rf);


                // An ad is requested first. If soru_no is non-empty, the answer is recorded on the
                // question found through soru_id, the button is coloured and the statistics are
                // updated.
                soru_cevap.Clicked += (s, e) =>
                    {
                        kt.anasayfa.ReklamGoster();
                        if (soru_no.Text != "")
                        {

                            Soru _soru = Kitaplik_app.suankitk.test.sorular_[soru_id];
                            _soru.CevapVer(cevap, soru_cevap);
                            secili_cevap=cevap;
                            _soru.Boya(soru_cevap);
                            // In internet mode, a failed connection check spends one
                            // kullanim_hakki, saved to Preferences as a string. With 1 left, the
                            // count drops to 0, the statistics are computed and the current test's
                            // statistics are cleared; with 0 left, nothing is computed. Outside
                            // internet mode, statistics are computed on every click.
                            if (SecondPage.internetli)
                            {
                                if(WebsUtil.BaglantiKontrol())
                                    kt.istatistikHesapla();
                                else
                                {
                                    if (SecondPage.kullanim_hakki > 0)
                                    {
                                        SecondPage.kullanim_hakki--;
                                        Xamarin.Essentials.Preferences.Set("kullanim_hakki", SecondPage.kullanim_hakki.ToString());
                                        kt.istatistikHesapla();
                                        if (SecondPage.kullanim_hakki < 1)
                                        {
                                            kt.istatistikTemizle(Kitaplik_app.suankitk.test);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                kt.istatistikHesapla();
                            }
                        }
                    };

                soru_cevaplar.Add(soru_cevap);

                layout_cevaplar.IsClippedToBounds = true;


                soru_degerler.Add(new Label());
            }

            cevabi_gor = new Button()
            {
                FontSize = 17,
                BackgroundColor = SecondPage.cevabigor_backgroundRengi,
                Text = "Cevabı Gör",
                TextColor = SecondPage.cevabigor_textRengi,
                HeightRequest = 70,
                CornerRadius=10
            };
            // Exam mode blocks the reveal. Otherwise, a working connection or non-internet mode
            // goes through cevabiGorOdulluYazdir. Offline in internet mode, each reveal spends one
            // kullanim_hakki and shows dogru_cevap, and at zero only cevabigor_mesaji is shown.
            cevabi_gor.Clicked += (s, e) =>
            {
                kt.anasayfa.ReklamGoster();
                if (!SecondPage.sinavmod)
                {
                    if(SecondPage.internetli)
                    {
                        if(WebsUtil.BaglantiKontrol())
                            kt.cevabiGorOdulluYazdir(dogru_cevap.ToString(), "DOĞRU CEVAP", "ÖDÜLLÜ REKLAM", "DEVAM");
                        else
                        {
                            if (SecondPage.kullanim_hakki != 0)
                            {
                                SecondPage.kullanim_hakki--;
                                Xamarin.Essentials.Preferences.Set("kullanim_hakki", SecondPage.kullanim_hakki.ToString());
                                Application.Current.MainPage.DisplayAlert("DOĞRU CEVAP", dogru_cevap.ToString() + Environment.NewLine + Environment.NewLine + SecondPage.kullanim_hakki_istatistik(), "X");
                            }
                            else
                            {
                                Application.Current.MainPage.DisplayAlert("Bildiri", SecondPage.cevabigor_mesaji + Environment.NewLine + Environment.NewLine + SecondPage.kullanim_hakki_istatistik(), "X");
                            }
                        }
                    }
                    else
                    {
                        kt.cevabiGorOdulluYazdir(dogru_cevap.ToString(), "DOĞRU CEVAP", "ÖDÜLLÜ REKLAM", "DEVAM");
                    }
                }
                else
                {
                    Application.Current.MainPage.DisplayAlert("SINAV", "Şuanda Sınavdasınız. Sınav boyunca Cevapları göremezsiniz", "X");
                }
            };
            // Views and margins pair by position: soru_no gets a left margin of 10, soru and image
            // 30, the answer grid a top margin of 150 and cevabi_gor 300.
            soruCizimView.AddChildRow(
                new View[] { soru_no, soru, image, layout_cevaplar, cevabi_gor },
                new Thickness[]
                {
              new Thickness(10, 0, 0, 0),new Thickness(30, 0, 0, 0),new Thickness(30, 0, 0, 0),new Thickness(0,150, 0, 0),new Thickness(0, 300, 0, 0)
                });
        }
    }
}
