/*
 * Holds one question while it is answered in a Test_app: its text, its option values, the correct
 * answer parsed into the Cevap enum, and the answer given so far. CevapVer records an answer and
 * restores the default colour on the button chosen before. It moves the question number between
 * the test's dogruSorular and yanlisSorular lists, then colours the new button through Boya. Boya
 * reads connectivity and usage state from SecondPage and WebsUtil to choose its branch.
 */
using AndroidForm.SnRutilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using static AndroidForm.SnRutilities.WebsUtil;

namespace AndroidForm
{
    public class Soru
    {
        /// <summary>
        /// The owning test, whose dogruSorular and yanlisSorular lists CevapVer updates.
        /// </summary>
        Test_app test;

        /// <summary>
        /// Objenin tekrar başlatılmasını sağlıcak yapıcı
        /// </summary>
        /// <param name="p_soru_no">test kitabındaki index + 1 e eşit olan sayı</param>
        /// <param name="soru">sorunun yazısı</param>
        /// <param name="degerler_ABCD">şıkların değerleri</param>
        /// <param name="dogru_cevap">soru için doğru cevap</param>
        public Soru(Test_app p_test, int p_soru_no, byte[] soru_resim_bytes, string soru, string[] degerler_ABCD, string dogru_cevap, string p_soruTip)
        {
            this.soru_resim_bytes = soru_resim_bytes;
            this.soru_tipi = p_soruTip;
            this.test = p_test;
            this.soru_no = p_soru_no;
            this.verilen_cevap = Cevap.Bos;
            this.soru = soru;
            this.degerler = degerler_ABCD;
            // Enum.Parse needs the exact name of a Cevap member. An unknown name throws
            // ArgumentException, and null throws ArgumentNullException.
            this.dogru_cevap = (Cevap)Enum.Parse(typeof(Cevap), dogru_cevap);

        }
        /// <summary>
        /// soruyu metine çevirir
        /// </summary>
        /// <returns>metin hali</returns>
        public string ToText()
        {
            string metin = "";
            metin += this.soru + "\n";
            short i = 0;
            if (this.degerler != null)
            {
                foreach (string deger in this.degerler)
                {

                    // Labels come from SoruVerisi.s1klar by position, so more than six values
                    // throw IndexOutOfRangeException.
                    metin += SoruVerisi.s1klar[i] + " " + deger + "\n";
                    i++;


                }
            }
            else
            {
                metin += "degerler = null\n";
            }
            metin += "Doğru Cevap : " + this.dogru_cevap.ToString() + "\n";
            return metin;
        }
        /// <summary>
        /// sorunun değerlerini döndürür
        /// </summary>
        /// <returns></returns>
        public string[] Degerler() { return this.degerler; }
        /// <summary>
        /// doğru cevabı döndürür
        /// </summary>
        /// <returns></returns>
        public string DogruCevap()
        {
            return this.dogru_cevap.ToString();
        }
        /// <summary>
        /// atadığınız cevabın doğru olup olmadığını bildirir
        /// </summary>
        public bool Dogrumu
        {
            // An unanswered question holds Cevap.Bos, so it counts as correct only if the correct
            // answer is Bos as well.
            get { return this.verilen_cevap.Equals(this.dogru_cevap); }
        }
        public void Boya(Button buton)
        {
            // Whichever branch runs, the button gets SecondPage.s1k_isaretliRengi. The internetli,
            // BaglantiKontrol and kullanim_hakki checks only choose the path, and BaglantiKontrol
            // is called only when internetli is true.
            if (SecondPage.internetli)
            {
                if (WebsUtil.BaglantiKontrol())
                {
                    if (this.Dogrumu)
                    {

                        buton.BackgroundColor = SecondPage.s1k_isaretliRengi;
                    }
                    else
                    {

                        buton.BackgroundColor = SecondPage.s1k_isaretliRengi;

                    }
                }
                else
                {
                    if (SecondPage.kullanim_hakki != 0)
                    {
                        if (this.Dogrumu)
                        {

                            buton.BackgroundColor = SecondPage.s1k_isaretliRengi;
                        }
                        else
                        {

                            buton.BackgroundColor = SecondPage.s1k_isaretliRengi;

                        }
                    }
                    else
                    {
                        buton.BackgroundColor = SecondPage.s1k_isaretliRengi;
                    }
                }
            }
            else
            {


                if (this.Dogrumu)
                {

                    buton.BackgroundColor = SecondPage.s1k_isaretliRengi;
                }
                else
                {

                    buton.BackgroundColor = SecondPage.s1k_isaretliRengi;

                }
            }

        }


        /// <summary>
        /// Verilen cevabı ayarlar.
        /// </summary>
        public void CevapVer(Cevap cevabiniz, Button buton)
        {
            // Only one button per question stays marked: the one chosen before is reset to the
            // default colour before the new one is remembered.
            if (onceki_buton != null)
                onceki_buton.BackgroundColor = SecondPage.s1k_varsayilanRengi;
            onceki_buton = buton;

            this.verilen_cevap = cevabiniz;
            // Keeps the number in exactly one of the two lists. Answering correctly after a wrong
            // answer moves it from yanlisSorular to dogruSorular, and the Contains checks prevent
            // duplicates.
            if (this.verilen_cevap == this.dogru_cevap)
            {
                if (this.test.yanlisSorular.Contains(this.soru_no))
                    this.test.yanlisSorular.Remove(this.soru_no);
                if (!this.test.dogruSorular.Contains(this.soru_no))
                    this.test.dogruSorular.Add(this.soru_no);
            }
            else
            {
                if (this.test.dogruSorular.Contains(this.soru_no))
                    this.test.dogruSorular.Remove(this.soru_no);
                if (!this.test.yanlisSorular.Contains(this.soru_no))
                    this.test.yanlisSorular.Add(this.soru_no);
            }
            Boya(buton);
        }
        public void Sifirla()
        {

            // Only the given answer is cleared; the test's lists and the remembered button stay as
            // they are.
            this.verilen_cevap = Cevap.Bos;

        }

        /// <summary>
        /// The button chosen last for this question, null until the first answer.
        /// </summary>
        Button onceki_buton;

        /// <summary>
        /// test kitabındaki numara
        /// </summary>
        public int soru_no { get; private set; }
        /// <summary>
        /// sorunun yazısı.
        /// </summary>
        public string soru { get; private set; }
        /// <summary>
        /// verilen cevap.
        /// </summary>
        public Cevap verilen_cevap { get; private set; }
        /// <summary>
        /// doğru cevap.
        /// </summary>
        public Cevap dogru_cevap { get; private set; }
        public string[] degerler { get; }
        /// <summary>
        /// sorunun rengi
        /// </summary>
        public Color soru_renk { get; private set; }
        /// <summary>
        /// şıkların rengi
        /// </summary>
        public Color cevap_renk { get; private set; }
        /// <summary>
        /// önceden kaydedilen şık rengi bu rengi değiştirince kaybolur
        /// </summary>
        public Color ilk_cevap_renk { get; private set; }
        public string soru_tipi { get; }
        public byte[] soru_resim_bytes { get; }
        public string tahminiKonu { get; }
    }
}
