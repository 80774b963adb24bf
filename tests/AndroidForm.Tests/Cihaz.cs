using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Server;
using Xunit;

namespace AndroidForm.Tests
{
    /// <summary>
    /// Runs the app in a process of its own for each stage, since it keeps its state in statics;
    /// a stage is a static method of the test class that takes the app's data folder.
    /// </summary>
    public static class Cihaz
    {
        public static string NewDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "androidform-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Run(Type type, string stage, WebServer server, string dataFolder, int exitCode = 0)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            foreach (string arg in new[] { typeof(Cihaz).Assembly.Location, type.FullName, stage, dataFolder })
                start.ArgumentList.Add(arg);
            start.Environment["ANDROIDFORM_DOMAIN"] = server.Url;
            using Process process = Process.Start(start);
            var error = process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            if (!process.WaitForExit(120_000)) process.Kill(true);
            process.WaitForExit();
            output += error.Result;
            Assert.True(process.ExitCode == exitCode, stage + " exited " + process.ExitCode + ":\n" + output);
            return output;
        }

        /// <summary>The app's kept preferences, as the device stand-in writes them.</summary>
        public static Dictionary<string, string> Preferences(string dataFolder)
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "shared_prefs.json"))).AsObject()
                .ToDictionary(p => p.Key, p => (string)p.Value);
        }

        public static void SetPreference(string dataFolder, string key, string value)
        {
            string path = Path.Combine(dataFolder, "shared_prefs.json");
            JsonObject values = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
            values[key] = value;
            File.WriteAllText(path, values.ToJsonString());
        }
    }
}
