/*
 * Models a library of test books for serialization with Newtonsoft.Json. A Kitaplik holds
 * TestKitabi books, each book holds Test items, and each test holds an array of SoruVerisi
 * questions. Counts are not stored: they are computed on every read by walking these nested lists,
 * so they reflect whatever has been added. Objects are built through the JsonConstructor
 * constructors or the Olustur factories. A Kitaplik gets its number and name afterwards through
 * Ayarla.
 */
using System;
using System.Collections.Generic;
using static AndroidForm.SnRutilities.WebsUtil;
using Newtonsoft.Json;
using Xamarin.Forms;


using Xamarin.Essentials;

namespace AndroidForm
{
    [Serializable]
    [Preserve(AllMembers = true)]
    public class Kitaplik : IDisposable
    {

        /// <summary>
        /// Kitaplık SINIF-ŞUBE numarası 
        /// örneğin AYT sınıfı için sınıf kodu 9 ve şubeNo -1
        /// 9A sınıfı için sınıf kodu 9 ve şubeNo 0
        /// </summary>
        [JsonProperty]
        public int sinifSubeNo { get; private set; }
        /// <summary>
        /// Sınıf şubesi adı. Örneğin 9-A veya AYT
        /// </summary>
        [JsonProperty]
        public string kitaplikAdi { get; private set; }
        /// <summary>
        /// Test kitaplarının sayısı
        /// </summary>
        public int testKitabiSayisi { get { return testKitaplari.Count; } }
        /// <summary>
        /// kitaplıkta bulunan toplam test sayısı
        /// </summary>
        public int toplamTestSayisi
        {
            get
            {
                // Adds each book's testSayisi, which is its number of Test entries; with no books
                // the result is 0.
                int count = 0;
                testKitaplari.ForEach(tk => count += tk.testSayisi);
                return count;
            }
        }
        /// <summary>
        /// kitaplıkta bulunan toplam soru sayısı
        /// </summary>
        public int toplamSoruSayisi
        {
            get
            {
                int count = 0;
                // Sums questions across every test of every book: books holding tests of 10 and 5
                // questions and of 20 questions give 35. A test whose soruVerileri is null adds 0.
                testKitaplari.ForEach(tk => tk.testler.ForEach(tt => count += tt.soruSayisi ));
                return count;
            }
        }

        /// <summary>
        /// Created once and has no setter, so callers add books to this list in place instead of
        /// replacing it.
        /// </summary>
        public List<TestKitabi> testKitaplari { get; } = new List<TestKitabi>();

        /// <summary>
        /// Leaves sinifSubeNo at 0 and kitaplikAdi null until Ayarla is called.
        /// </summary>
        [JsonConstructor]
        public Kitaplik()
        {
            
        }
        /// <summary>
        /// The setters are private, so outside JSON this is the only way to set the number and
        /// name; calling it again overwrites both.
        /// </summary>
        public void Ayarla(int sinifSubeNo, string kitaplikAdi)
        {
            this.sinifSubeNo = sinifSubeNo;
            this.kitaplikAdi = kitaplikAdi;
        }
        public TestKitabi TestKitabiEkle(TestKitabi tk)
        {
            // Null and duplicate books are not checked. The same instance is returned so the
            // caller can keep filling it, for example with TestEkle.
            this.testKitaplari.Add(tk);
            return tk;
        }
        public void Dispose()
        {
            // Only suppresses finalization; the book list is left as it is.
            GC.SuppressFinalize(this);
        }
    }
    [Serializable]
    [Preserve(AllMembers = true)]
    public class TestKitabi
    {
        public int testSayisi
        {
            get
            {
                return this.testler.Count;
            }
        }
        public int soruSayisi
        {
            get
            {
                int count = 0;
                // Totals soruSayisi over the tests of this book only.
                this.testler.ForEach(tt => count += tt.soruSayisi);
                return count;
            }
        }
        public string dersAdi { get; } = "";
        public string soruTip { get; private set; } = "";
        /// <summary>
        /// A public field, so tests can also be added or replaced directly, bypassing TestEkle.
        /// </summary>
        public List<Test> testler = new List<Test>();
        /// <summary>
        /// Parameter names match the property names, which lets Json.NET pass dersAdi and soruTip
        /// into this constructor by name.
        /// </summary>
        [JsonConstructor]
        public TestKitabi(string dersAdi, string soruTip)
        {
            this.dersAdi = dersAdi;
            this.soruTip = soruTip;
        }
        /// <summary>
        /// TestKitabi sınıfının bir objesini üretip döndürür.
        /// </summary>
        /// <returns>TestKitabı</returns>
        public static TestKitabi Olustur(string dersAdi, string soruTip)
        {
            return new TestKitabi(dersAdi, soruTip);
        }
        /// <summary>
        /// TestKitabına test ekler.
        /// </summary>
        /// <param name="konuAdi">Testin konusu</param>
        /// <param name="soruVerileri">Sorular</param>
        public Test TestEkle(string konuAdi, SoruVerisi[] soruVerileri)
        {
            // The questions array is stored as given. A null array gives a test whose soruSayisi
            // is 0.
            Test test = Test.Olustur(konuAdi, soruVerileri);
            this.testler.Add(test);
            return test;
        }
    }
    [Serializable]
    [Preserve(AllMembers = true)]
    public class Test
    {
        public int soruSayisi
        {
            get
            {
                
                // The constructor replaces the empty default array with whatever it receives,
                // including null, which counts as zero questions.
                if (this.soruVerileri == null)
                {
                    return 0;
                }
                return this.soruVerileri.Length;
            }
        }


        public string konuAdi { get; } = "";
        public SoruVerisi[] soruVerileri { get; } = new SoruVerisi[0];
        [JsonConstructor]
        public Test(string konuAdi, SoruVerisi[] soruVerileri)
        {
            this.konuAdi = konuAdi;
            this.soruVerileri = soruVerileri;
        }
        public static Test Olustur(string konuAdi, SoruVerisi[] soruVerileri)
        {
            return new Test(konuAdi,soruVerileri);
        }
    }
    [Preserve(AllMembers = true)]
    [Serializable]
    public class SoruVerisi
    {
        /// <summary>
        /// Labels for the answer options, picked by position in degerler. They are shared by
        /// SoruVerisi.ToText and Soru.ToText.
        /// </summary>
        [JsonIgnore]
        public static string[] s1klar = new string[6] { "A)", "B)", "C)", "D)", "E)", "F)" };
        [JsonProperty("Soru")]
        public string Soru { get; private set; }
        [JsonProperty("dogru_cevap")]
        public string dogru_cevap { get; private set; }
        [JsonProperty("degerler")]
        public string[] degerler { get; private set; }
        [JsonProperty("soru_resim_bytes")]
        public byte[] soru_resim_bytes { get; private set; }
        /// <summary>
        /// The default true is always overwritten by the constructor argument.
        /// </summary>
        [JsonProperty("resimli")]
        public bool resimli { get; private set; } = true;
        [JsonConstructor]
        public SoruVerisi(string p_Soru, byte[] soru_resim_bytes, string[] p_Degerler, string Dogru_Cevap,bool resimli)
        {

            this.Soru = p_Soru;
            this.soru_resim_bytes = soru_resim_bytes;
            this.degerler = p_Degerler;
            this.dogru_cevap = Dogru_Cevap;
            this.resimli = resimli;
        }

        public string ToText()
        {

            string metin = "";
            metin += this.Soru+"\n";
            short i = 0;
            if (this.degerler != null)
            {
                foreach (string deger in this.degerler)
                {

                    // Each value gets the label at the same index, so values "x" and "y" render as
                    // "A) x" and "B) y". More than six values run past s1klar and throw
                    // IndexOutOfRangeException.
                    metin += s1klar[i] + " " + deger + "\n";
                    i++;


                }
            }
            else
            {
                // A null value array is written as a literal marker line rather than skipped.
                metin += "degerler = null\n";
            }
            metin += "Doğru Cevap : " + this.dogru_cevap + "\n";
            return metin;
        }
    }
}
