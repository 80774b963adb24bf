/*
 * A three-column Grid that serves as a pager bar: a back button, a "[current/last]" label and a
 * forward button. Ayarla must run first; it builds these controls and wires them to a shared
 * SayfaDongusuVerisi. Each click moves the page and runs the caller's callback only if the page
 * actually changed. It then refreshes the label of every grid listed in the SayfaSistemi, so all
 * bars show the same page.
 */
using System;
using Xamarin.Forms;

namespace AndroidForm
{
    public class SayfaGrid : Grid
    {
        Button geri_buton;
        Button ileri_buton;
        Label orta_label;
        public SayfaGrid() : base() { }
        public void Goster(bool goster)
        {
            this.IsVisible = goster;
        }
        public void Guncelle(SayfaDongusuVerisi sayfaDonguVerisi)
        {
            // The label exists only after Ayarla, so an earlier call does nothing.
            if (orta_label == null) return;
            // For page 2 of 5 this shows "[2/5]".
            orta_label.Text = "[" + sayfaDonguVerisi.suankisayfa + "/" + sayfaDonguVerisi.enf_sayfa + "]";



           

        }
        public void Ayarla(SayfaSistemi sayfaSistemi, SayfaDongusuVerisi sayfaDongusuVerisi, Action onSayfaGeri, Action onSayfaGec)
        {
            // The bar starts hidden; Goster or SayfaSistemi.Goster makes it visible.
            this.IsVisible = false;
            this.geri_buton = new Button()
            {
                Text = "<",
                FontSize = 35,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 100,
                HeightRequest = 40,
                CornerRadius = 100,
                BackgroundColor = Color.MediumPurple,
       

            };
            this.orta_label = new Label()
            {
                Text = "[" + 1 + "/" + 1 + "]",
                FontSize = 35,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                WidthRequest = 150,
                HeightRequest = 65,
                BackgroundColor = Color.MediumPurple,
              


            };
            this.ileri_buton = new Button()
            {
                Text = ">",
                FontSize = 35,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 100,
                HeightRequest = 40,
                CornerRadius = 100,
                BackgroundColor = Color.MediumPurple,
               
            };
       
            // Three equal star columns hold the back button, the label and the forward button.
            // Each call to Ayarla appends three more columns, another row, and new controls with
            // their own handlers.
            for( int i = 0; i < 3; i++)
            {
                ColumnDefinition columnDefinition = new ColumnDefinition();
                columnDefinition.Width = new GridLength(100, GridUnitType.Star);
                this.ColumnDefinitions.Add(columnDefinition);
            }
            RowDefinition rowDefinition = new RowDefinition();
            rowDefinition.Height = new GridLength(100, GridUnitType.Auto);
            this.RowDefinitions.Add(rowDefinition);

            this.HorizontalOptions = LayoutOptions.Center;
            // Every grid in the system is refreshed, this one included, even when the page did not
            // move.
            geri_buton.Clicked += (s, e) =>
            {
                sayfaDongusuVerisi.SayfaGeri(onSayfaGeri);
                foreach (var sayfaGrid in sayfaSistemi.sayfaGridler)
                {
                    sayfaGrid.Guncelle(sayfaDongusuVerisi);
                }
            };
            ileri_buton.Clicked += (s, e) =>
            {
                sayfaDongusuVerisi.SayfaGec(onSayfaGec);
                foreach (var sayfaGrid in sayfaSistemi.sayfaGridler)
                {
                    sayfaGrid.Guncelle(sayfaDongusuVerisi);
                }
            };
            this.Children.Add(geri_buton, 0, 0);
            this.Children.Add(orta_label, 1, 0);
            this.Children.Add(ileri_buton, 2, 0);

        }
    }
}
