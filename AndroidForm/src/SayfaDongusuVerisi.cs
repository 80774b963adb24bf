/*
 * Tracks paging over a list of items: the total item count, the items per page, the resulting last
 * page and the current page. The current page moves between 1 and the last page only through
 * SayfaGeri and SayfaGec.
 */
using System;

namespace AndroidForm
{
    public class SayfaDongusuVerisi
    {
        public int enz_sayfa
        {
            get { return 1; }
            
        }
        public int enf_sayfa { get; private set; }
        public int suankisayfa { get; private set; }
        public int icerik_sayisi { get; private set; }
        public int enf_icerik { get; private set; }
        public SayfaDongusuVerisi(int icerik_sayisi, int enf_icerik)
        {
            this.icerik_sayisi = icerik_sayisi;
            this.enf_icerik = enf_icerik;
            this.suankisayfa = 1;
            this.enf_sayfa = 1;
            AyarlaEnf();

        }
        /// <summary>
        /// Recomputes the last page for the new counts but leaves the current page unchanged, then
        /// returns itself for chaining.
        /// </summary>
        public SayfaDongusuVerisi Guncelle(int icerik_sayisi, int enf_icerik)
        {
            this.icerik_sayisi = icerik_sayisi;
            this.enf_icerik = enf_icerik;
            AyarlaEnf();
            return this;
        }
        public int SayfaGeri(Action act)
        {
            // On page 1 nothing moves, act is not run, and 1 is returned.
            if (this.suankisayfa > this.enz_sayfa)
            {
                this.suankisayfa--;
                act();
                return this.suankisayfa;
            }
            return 1;
        }
        public int SayfaGec(Action act)
        {
            if (this.suankisayfa < this.enf_sayfa)
            {
                this.suankisayfa++;
                act();
                return this.suankisayfa;
            }
            // At the last page act is not run, and 1 is returned rather than the current page.
            return 1;
        }
        private void AyarlaEnf()
        {
            // 23 items at 10 per page gives ceil(2.3) = 3 pages, while zero items still count as
            // one page. An enf_icerik of 0 makes this decimal division throw DivideByZeroException
            // before the zero check is reached.
            decimal d = Math.Ceiling((decimal)this.icerik_sayisi / this.enf_icerik);
            if (this.icerik_sayisi != 0)
            {
                this.enf_sayfa = (int)d;
            }
            else
            {
                this.enf_sayfa = 1;
            }

        }
        public SayfaDongusuVerisi Sifirla()
        {
            this.icerik_sayisi = 1;
            this.enf_icerik = 1;
            this.enf_sayfa = 1;
            this.suankisayfa = 1;
            return this;

        }
    }
}
