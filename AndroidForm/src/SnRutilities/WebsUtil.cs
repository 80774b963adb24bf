/*
 * Sends GET and POST requests to one configured server over a single shared HttpClient and records
 * each outcome in LoadingPage.status. GetHtmlAsync and GetStreamAsync give the body as a string,
 * or "" when the request fails, which callers treat as failure. GetStreamAsync also reports
 * download progress as it goes. PostHtml blocks the calling thread and reports through an out
 * parameter. Exceptions raised inside a request are caught and turned into the Offline status.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AndroidForm.SnRutilities
{
    /// <summary>
    /// Every request goes to Domain; a reply sets LoadingPage.status to Online, a failure or a
    /// switched-off network to Offline.
    /// </summary>
    public static class WebsUtil
    {
        public static string AppName = "";
        /// <summary>
        /// Paths are appended to the domain with no separator, so the domain needs its trailing
        /// slash.
        /// </summary>
        public static string Domain = Environment.GetEnvironmentVariable("ANDROIDFORM_DOMAIN") ?? "http://127.0.0.1:5080/";
        public const string islemYolu = "MobileAppData/TestUygulamalari/Check-Data.php";
        public const string veriYolu = "MobileAppData/TestUygulamalari/";
        /// <summary>
        /// Each call limits its own time with a cancellation token of its own.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        public static bool BaglantiKontrol()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        /// <summary>
        /// Sets the shared status and passes the result through, so a single return can do both.
        /// </summary>
        static string Durum(Status status, string sonuc)
        {
            LoadingPage.status = status;
            return sonuc;
        }

        /// <summary>
        /// Returns "" when the network is off, the server does not answer in time or answers with
        /// an error.
        /// </summary>
        public static async Task<string> GetHtmlAsync(string path, int timeout)
        {
            if (!BaglantiKontrol()) return Durum(Status.Offline, "");
            try
            {
                // When the timeout passes, the token cancels the request, and the resulting
                // exception reaches the catch below and gives "".
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
                {
                    return Durum(Status.Online, await client.GetStringAsync(Domain + path, cts.Token));
                }
            }
            catch (Exception)
            {
                return Durum(Status.Offline, "");
            }
        }

        public static Task<string> SendParameter(string useraction, string parameters)
        {
            // Neither useraction nor parameters is escaped here; they are joined into the query
            // exactly as given.
            return GetHtmlAsync(islemYolu + "?useraction=" + useraction + "&" + parameters, 10);
        }

        /// <summary>
        /// Result is "SUCCESS" only when the server answers so; anything else is "FAILED".
        /// </summary>
        public static void PostHtml(string url, int timeout, string parameters, out string Result)
        {
            // Set first so that the early return and any caught exception both leave FAILED.
            Result = "FAILED";
            if (!BaglantiKontrol()) { LoadingPage.status = Status.Offline; return; }
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, Domain + url)
                {
                    Content = new StringContent(parameters, Encoding.UTF8, "application/x-www-form-urlencoded")
                };
                // client.Send is synchronous, so the calling thread waits for the reply, for up to
                // timeout seconds.
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
                using (HttpResponseMessage response = client.Send(request, cts.Token))
                using (var reader = new StreamReader(response.Content.ReadAsStream()))
                {
                    // Any response, even one with an error status, counts as reaching the server.
                    LoadingPage.status = Status.Online;
                    // Surrounding whitespace is trimmed, so a reply of "SUCCESS\n" also succeeds.
                    if (response.IsSuccessStatusCode && reader.ReadToEnd().Trim() == "SUCCESS") Result = "SUCCESS";
                }
            }
            catch (Exception)
            {
                LoadingPage.status = Status.Offline;
            }
        }

        /// <summary>
        /// Reads the reply in pieces and reports each piece as a percentage of its length.
        /// </summary>
        public static async Task<string> GetStreamAsync(string path, int timeout, Action<double> ilerleme)
        {
            if (!BaglantiKontrol()) return Durum(Status.Offline, "");
            try
            {
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
                using (HttpResponseMessage response = await client.GetAsync(Domain + path, HttpCompletionOption.ResponseHeadersRead, cts.Token))
                {
                    // An error status throws here, so it ends as Offline with "".
                    response.EnsureSuccessStatusCode();
                    // Without a Content-Length header the total is 0 and no progress is reported.
                    long toplam = response.Content.Headers.ContentLength ?? 0;
                    var veri = new MemoryStream();
                    using (Stream stream = await response.Content.ReadAsStreamAsync())
                    {
                        byte[] parca = new byte[4096];
                        int okunan;
                        while ((okunan = await stream.ReadAsync(parca, 0, parca.Length, cts.Token)) > 0)
                        {
                            veri.Write(parca, 0, okunan);
                            // A read may return fewer bytes than the buffer holds. With a
                            // 10000-byte body read in full pieces, the reports are 40.96, 81.92
                            // and 100.
                            if (toplam > 0) ilerleme(100d * veri.Length / toplam);
                        }
                    }
                    // The body is decoded as UTF-8 only after the last piece has arrived.
                    return Durum(Status.Online, Encoding.UTF8.GetString(veri.ToArray()));
                }
            }
            catch (Exception)
            {
                return Durum(Status.Offline, "");
            }
        }
    }
}
