// Stand-in for the app's web server (a PHP backend that cannot be had), on loopback: the list of
// books, each book's data, the app's check record, and the user actions (sign in, sign up, forgot
// password, premium request, the posted form). Users live in memory. Replies to user actions use
// the key=value&key=value form with escaped values that the app's Converter reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Server
{
    public sealed class User
    {
        public string Name;
        public string Password;
        public string Email;
    }

    public sealed class WebServer : IDisposable
    {
        const string ActionPath = "/MobileAppData/TestUygulamalari/Check-Data.php";
        const string DataPath = "/MobileAppData/TestUygulamalari/";
        readonly HttpListener listener = new HttpListener();
        readonly string booksFolder = Path.Combine(AppContext.BaseDirectory, "data", "kitaplar");

        public string Url { get; }

        /// <summary>The app's check record, as it is sent; tests change it before the app starts.</summary>
        public JsonObject CheckRecord { get; } = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "check.json")));

        public List<User> Users { get; } = new List<User>();

        /// <summary>How long a book's data takes to arrive, as on a slow network.</summary>
        public TimeSpan BookDelay { get; set; }

        /// <summary>The premium request forms that were recorded, each as its posted fields.</summary>
        public List<Dictionary<string, string>> PremiumRequests { get; } = new List<Dictionary<string, string>>();

        /// <summary>How many sign-in requests have arrived.</summary>
        public int SignIns;

        /// <summary>Port 0 takes a free port.</summary>
        public WebServer(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() =>
                {
                    try { Answer(context); }
                    catch (Exception e) { Reply(context.Response, 500, e.Message); }
                });
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            Dictionary<string, string> query = Parse(context.Request.Url.Query.TrimStart('?'));
            if (path == "/listfiles")
            {
                Reply(context.Response, 200, string.Join("<br>", Books()));
            }
            else if (path == ActionPath && context.Request.HttpMethod == "POST")
            {
                using var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8);
                Reply(context.Response, 200, PostForm(Parse(reader.ReadToEnd())));
            }
            else if (path == ActionPath && query.TryGetValue("useraction", out string action))
            {
                Reply(context.Response, 200, UserAction(action, query));
            }
            else if (path == ActionPath && query.GetValueOrDefault("check") == "app_data" && Books().Contains(query.GetValueOrDefault("app")))
            {
                lock (CheckRecord) Reply(context.Response, 200, CheckRecord.ToJsonString());
            }
            else if (path.StartsWith(DataPath) && path.EndsWith(".json") && Books().Contains(path.Substring(DataPath.Length, path.Length - DataPath.Length - 5)))
            {
                System.Threading.Thread.Sleep(BookDelay);
                Reply(context.Response, 200, File.ReadAllText(Path.Combine(booksFolder, path.Substring(DataPath.Length))));
            }
            else
            {
                Reply(context.Response, 404, "Not Found");
            }
        }

        /// <summary>The titles of the books, from the files in data/kitaplar.</summary>
        public List<string> Books()
        {
            return Directory.GetFiles(booksFolder, "*.json").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToList();
        }

        string UserAction(string action, Dictionary<string, string> query)
        {
            string name = query.GetValueOrDefault("kullanici_adi", "");
            lock (Users)
            {
                User user = Users.FirstOrDefault(u => u.Name == name);
                switch (action)
                {
                    case "signin":
                        SignIns++;
                        if (user == null || user.Password != query.GetValueOrDefault("sifre"))
                            return Attributes("FAILED", "Kullanıcı adı veya şifre yanlış");
                        return Attributes("SUCCESS", "Hoş geldiniz " + user.Name) + "&email=" + Uri.EscapeDataString(user.Email);
                    case "signup":
                        if (name.Trim() == "") return Attributes("FAILED", "Kullanıcı adı boş olamaz");
                        if (user != null) return Attributes("FAILED", "Bu kullanıcı adı zaten alınmış");
                        Users.Add(new User { Name = name, Password = query.GetValueOrDefault("sifre", ""), Email = query.GetValueOrDefault("email", "") });
                        return Attributes("SUCCESS", "Hesabınız oluşturuldu");
                    case "forgot_pass":
                        string wanted = query.GetValueOrDefault("kindofuserdat", "");
                        user = Users.FirstOrDefault(u => wanted != "" && (u.Name == wanted || u.Email == wanted));
                        return user == null
                            ? Attributes("FAILED", "Bu kullanıcı adı veya email ile bir hesap bulunamadı")
                            : Attributes("SUCCESS", "Şifre değiştirme bağlantısı " + user.Email + " adresine gönderildi");
                    case "PremiumSatinAlmaTalebi":
                        int requests;
                        lock (PremiumRequests) requests = PremiumRequests.Count(r => r.GetValueOrDefault("kullanici_adi") == name);
                        return Attributes(user == null ? "FAILED" : "SUCCESS", requests + " talep") + "&talep_sayisi=" + requests;
                    default:
                        return Attributes("FAILED", "Bilinmeyen işlem");
                }
            }
        }

        /// <summary>A premium request is recorded for a known account with the right password.</summary>
        string PostForm(Dictionary<string, string> form)
        {
            if (form.GetValueOrDefault("useraction") != "PremiumSatinAlmaTalebi") return "FAILED";
            lock (Users)
                if (!Users.Any(u => u.Name == form.GetValueOrDefault("kullanici_adi") && u.Password == form.GetValueOrDefault("sifre")))
                    return "FAILED";
            lock (PremiumRequests) PremiumRequests.Add(form);
            return "SUCCESS";
        }

        static string Attributes(string result, string message)
        {
            return "Result=" + result + "&Result_MSG=" + Uri.EscapeDataString(message);
        }

        static Dictionary<string, string> Parse(string text)
        {
            var values = new Dictionary<string, string>();
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = Uri.UnescapeDataString(equals < 0 ? pair : pair.Substring(0, equals));
                values[key] = equals < 0 ? "" : Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
            }
            return values;
        }

        static void Reply(HttpListenerResponse response, int status, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = status;
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
