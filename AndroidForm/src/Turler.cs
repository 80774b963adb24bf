using System;

namespace AndroidForm
{
    public enum Status
    {
        Online,
        Offline
    }

    public enum SayfaTipi
    {
        KitaplarSayfasi,
        TestSayfasi
    }

    /// <summary>
    /// Parsed by name from dogru_cevap and from the choice buttons' texts.
    /// </summary>
    public enum Cevap
    {
        A,
        B,
        C,
        D,
        E,
        Bos
    }

    public interface IAdInterstitial
    {
        void ShowAd();
    }

    public interface ICloseApp
    {
        void CloseApp();
    }

    public interface ILogPrinter
    {
        void PrintLog(string tag, string msg);
    }

    /// <summary>
    /// Tells the linker to keep the members of the classes that JSON fills.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
    }
}
