// Stand-in for the Xamarin.Essentials package (the device), whose .NET build throws for every API
// the app calls: the app's name and package from its manifest, preferences kept in a file in the
// app's data folder, the launcher, the network state that the phone's user switches, and the
// platform hooks that MainActivity calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        static readonly XElement manifest = XElement.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        public static string Name => (string)manifest.Element("application").Attribute(android + "label");

        public static string PackageName => (string)manifest.Attribute("package");
    }

    public static class FileSystem
    {
        /// <summary>The app's data folder; the phone can point it elsewhere.</summary>
        public static string AppDataDirectory { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppInfo.PackageName);
    }

    public static class Preferences
    {
        static readonly object kilit = new object();

        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "shared_prefs.json");

        static Dictionary<string, string> Read() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        public static string Get(string key, string defaultValue)
        {
            lock (kilit)
                return Read().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (kilit)
            {
                var values = Read();
                values[key] = value;
                Directory.CreateDirectory(FileSystem.AppDataDirectory);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }
    }

    public static class Launcher
    {
        /// <summary>What the app opened, in order; the phone shows the last one.</summary>
        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        public static Task OpenAsync(Uri uri)
        {
            lock (OpenedUris) OpenedUris.Add(uri);
            return Task.CompletedTask;
        }
    }

    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        /// <summary>The device's network; the phone's user switches it off and on.</summary>
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        /// <summary>The permission results Android handed on, by permission name.</summary>
        public static Dictionary<string, Android.Content.PM.Permission> PermissionResults { get; } = new Dictionary<string, Android.Content.PM.Permission>();

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            for (int i = 0; i < permissions.Length; i++)
                PermissionResults[permissions[i]] = grantResults[i];
        }
    }
}
