using System.Collections.Generic;

namespace AndroidForm
{
    /// <summary>
    /// An opened test: its questions numbered from 1 in order, and the numbers answered right and
    /// wrong.
    /// </summary>
    public class Test_app
    {
        public List<Soru> sorular_ = new List<Soru>();
        public List<int> dogruSorular = new List<int>();
        public List<int> yanlisSorular = new List<int>();

        public int soruSayisi
        {
            get { return sorular_.Count; }
        }

        public Test_app(Test test, string soruTip)
        {
            for (int i = 0; i < test.soruSayisi; i++)
            {
                SoruVerisi soruVerisi = test.soruVerileri[i];
                sorular_.Add(new Soru(this, i + 1, soruVerisi.soru_resim_bytes, soruVerisi.Soru, soruVerisi.degerler, soruVerisi.dogru_cevap, soruTip));
            }
        }
    }
}
