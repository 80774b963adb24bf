/*
 * Groups two SayfaGrid pager bars around one SayfaDongusuVerisi, so both bars show and change the
 * same page. The constructor wires the first two grids of the array. Guncelle and Sifirla push new
 * counts into the shared data and refresh both labels.
 */
using System;
using Xamarin.Forms;

namespace AndroidForm
{
    public class SayfaSistemi
    {
        public SayfaGrid[] sayfaGridler { get; private set; }
        public SayfaDongusuVerisi sayfaDongusuVerisi { get; private set; }
        public int enf_sayfa { get { return sayfaDongusuVerisi.enf_sayfa; } }
        public int suankisayfa { get { return sayfaDongusuVerisi.suankisayfa; } }
        public int icerik_sayisi { get { return sayfaDongusuVerisi.icerik_sayisi; } }
        public int enf_icerik { get { return sayfaDongusuVerisi.enf_icerik; } }
        public SayfaSistemi(SayfaDongusuVerisi sayfaDongusuVerisi, SayfaGrid[] sayfaGridler, Action onSayfaGeri, Action onSayfaGec)
        {
            this.sayfaGridler = sayfaGridler;
            this.sayfaDongusuVerisi = sayfaDongusuVerisi;
            // Only indexes 0 and 1 are wired, so an array shorter than two throws
            // IndexOutOfRangeException.
            sayfaGridler[0].Ayarla(this, sayfaDongusuVerisi, onSayfaGeri, onSayfaGec);
            sayfaGridler[1].Ayarla(this, sayfaDongusuVerisi, onSayfaGeri, onSayfaGec);
            
            
        }
        
        public void Goster(bool goster)
        {
            this.sayfaGridler[0].IsVisible = goster;
            this.sayfaGridler[1].IsVisible = goster;

        }
        public SayfaSistemi Sifirla()
        {
            // Resets to one item per page and one item, giving a single page, and returns to it.
            sayfaDongusuVerisi.Sifirla();
            // Going through Guncelle also refreshes both labels, which sayfaDongusuVerisi.Sifirla
            // alone does not do.
            return this.Guncelle(1, 1);
        }
        public SayfaSistemi Guncelle(int icerik_sayisi,int enf_icerik)
        {
            sayfaDongusuVerisi.Guncelle(icerik_sayisi, enf_icerik);
            sayfaGridler[0].Guncelle(sayfaDongusuVerisi);
            sayfaGridler[1].Guncelle(sayfaDongusuVerisi);
            return this;
        }
    }
}
