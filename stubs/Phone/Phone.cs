// Stand-in for the phone (the host's part of Android and no more): it starts the activity marked
// MainLauncher on a main thread of its own, shows the current screen as numbered text lines and
// carries out the user's taps, typing, switches, back presses and network changes.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;
using Android.OS;
using AndroidForm;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace Phone
{
    /// <summary>One line of the screen: its text and what a tap on it reaches.</summary>
    public sealed class Line
    {
        public string Text;
        public string Label;
        public object Target;
    }

    public sealed class Phone : IDisposable
    {
        public const string CloseAd = "close ad";
        public Activity Activity { get; private set; }

        /// <summary>
        /// Starts what Android would start: the app's MainLauncher activity, with OnCreate on the
        /// main thread. dataFolder is the app's data folder.
        /// </summary>
        public static Phone Start(string dataFolder = null)
        {
            if (dataFolder != null) FileSystem.AppDataDirectory = dataFolder;
            var phone = new Phone();
            Type launcher = Assembly.Load("AndroidForm.Droid").GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                Looper.PrepareMainLooper();
                Looper.MainLooper.Post(() =>
                {
                    phone.Activity = (Activity)Activator.CreateInstance(launcher);
                    phone.Activity.PerformCreate(null);
                });
                ready.Set();
                Looper.Loop();
            }) { IsBackground = true, Name = "main" };
            thread.Start();
            ready.Wait();
            phone.Idle();
            return phone;
        }

        public T OnMain<T>(Func<T> func)
        {
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Looper.MainLooper.Post(() =>
                {
                    try { result = func(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                if (!done.Wait(TimeSpan.FromSeconds(30))) throw new TimeoutException("The main thread did not answer.");
            }
            // An exception thrown on the main thread comes back to the caller here, wrapped in an
            // InvalidOperationException, and the main loop keeps running; on Android an uncaught
            // exception on the main thread ends the app's process.
            if (error != null) throw new InvalidOperationException(error.Message, error);
            return result;
        }

        public void OnMain(Action action)
        {
            OnMain(() => { action(); return 0; });
        }

        /// <summary>Waits until the main thread has had nothing to do for a moment.</summary>
        public void Idle(int quietMilliseconds = 150)
        {
            var watch = Stopwatch.StartNew();
            while (!Looper.MainLooper.IsIdle(TimeSpan.FromMilliseconds(quietMilliseconds)) && watch.Elapsed < TimeSpan.FromSeconds(10))
                Thread.Sleep(10);
        }

        public List<Line> Lines()
        {
            return OnMain(() =>
            {
                var lines = new List<Line>();
                if (InterstitialAd.OnScreen != null)
                {
                    lines.Add(new Line { Text = "interstitial ad " + InterstitialAd.OnScreen.AdUnitId });
                    lines.Add(new Line { Text = "[" + CloseAd + "]", Label = CloseAd, Target = InterstitialAd.OnScreen });
                }
                else if (Platform.Dialogs.Count > 0)
                {
                    DialogLines(Platform.Dialogs[Platform.Dialogs.Count - 1], lines);
                }
                else
                {
                    Page page = Platform.CurrentPage;
                    Platform.Render(page);
                    ElementLines(page, lines);
                }
                lock (Launcher.OpenedUris)
                    if (Launcher.OpenedUris.Count > 0) lines.Add(new Line { Text = "opened " + Launcher.OpenedUris.Last().OriginalString });
                return lines;
            });
        }

        public string Screen()
        {
            List<Line> lines = Lines();
            return string.Join("\n", lines.Select((l, i) => (i + 1).ToString().PadLeft(3) + "  " + l.Text));
        }

        static void DialogLines(object dialog, List<Line> lines)
        {
            if (dialog is AlertArguments alert)
            {
                lines.Add(new Line { Text = "ALERT " + alert.Title });
                foreach (string part in (alert.Message ?? "").Split('\n'))
                    lines.Add(new Line { Text = "  " + part.TrimEnd('\r') });
                if (alert.Accept != null) lines.Add(new Line { Text = "[" + alert.Accept + "]", Label = alert.Accept, Target = true });
                if (alert.Cancel != null) lines.Add(new Line { Text = "[" + alert.Cancel + "]", Label = alert.Cancel, Target = false });
            }
            else if (dialog is ActionSheetArguments sheet)
            {
                lines.Add(new Line { Text = "MENU " + sheet.Title });
                foreach (string button in (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null))
                    lines.Add(new Line { Text = "[" + button + "]", Label = button, Target = button });
            }
        }

        static void ElementLines(Element element, List<Line> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            string disabled = element is VisualElement v && !v.IsEnabled ? " (disabled)" : "";
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                        foreach (string part in label.Text.Split('\n').Where(p => p.Trim() != ""))
                            lines.Add(new Line { Text = part.TrimEnd('\r'), Target = label });
                    return;
                case Button button:
                    lines.Add(new Line { Text = "[" + button.Text + "]" + disabled, Label = button.Text, Target = button });
                    return;
                case Entry entry:
                    string shown = string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.IsPassword ? new string('*', entry.Text.Length) : entry.Text;
                    lines.Add(new Line { Text = "<" + shown + ">" + (entry.IsReadOnly ? " (read-only)" : "") + disabled, Label = shown, Target = entry });
                    return;
                case Switch toggle:
                    lines.Add(new Line { Text = "(" + (toggle.IsToggled ? "on" : "off") + ")" + disabled, Label = "switch", Target = toggle });
                    return;
                case Image image:
                    if (image.Source != null) lines.Add(new Line { Text = "(image)", Target = image });
                    return;
                case ProgressBar bar:
                    lines.Add(new Line { Text = "progress " + (bar.Progress * 100).ToString("0") + "%", Target = bar });
                    return;
                case AdBanner banner:
                    var view = Platform.GetRenderer(banner)?.Control as AdView;
                    lines.Add(new Line { Text = view == null ? "ad banner (no renderer)" : "ad banner " + view.AdSize + " " + view.AdUnitId + (view.Request != null ? " loaded" : ""), Target = banner });
                    return;
            }
            IEnumerable<Element> children = ((IElementController)element).LogicalChildren;
            if (element is Grid)
                children = children.OrderBy(c => c is BindableObject b ? Grid.GetRow(b) : 0).ThenBy(c => c is BindableObject b ? Grid.GetColumn(b) : 0);
            foreach (Element child in children.ToList())
                ElementLines(child, lines);
        }

        /// <summary>
        /// A line by its number, or the k-th line (from 1) whose label is the text: "A#3".
        /// </summary>
        public Line Find(string target)
        {
            List<Line> lines = Lines();
            if (int.TryParse(target, out int number) && number >= 1 && number <= lines.Count) return lines[number - 1];
            int k = 1;
            int hash = target.LastIndexOf('#');
            if (hash > 0 && int.TryParse(target.Substring(hash + 1), out int nth))
            {
                k = nth;
                target = target.Substring(0, hash);
            }
            Line line = lines.Where(l => l.Label == target).Skip(k - 1).FirstOrDefault();
            return line ?? throw new InvalidOperationException("Nothing to reach on the screen: " + target + "\n" + Screen());
        }

        public void Tap(string target)
        {
            Line line = Find(target);
            OnMain(() =>
            {
                switch (line.Target)
                {
                    case Button button:
                        // A tap on a disabled button fails with an error here, whereas on Android
                        // the disabled button just ignores the tap.
                        if (!button.IsEnabled) throw new InvalidOperationException(button.Text + " is disabled");
                        ((IButtonController)button).SendClicked();
                        break;
                    case InterstitialAd _:
                        InterstitialAd.OnScreen = null;
                        break;
                    case bool accepted:
                        Answer(accepted);
                        break;
                    case string button:
                        Answer(button);
                        break;
                    default:
                        throw new InvalidOperationException("Not a button: " + line.Text);
                }
            });
            Idle();
        }

        static void Answer(object result)
        {
            object dialog = Platform.Dialogs[Platform.Dialogs.Count - 1];
            Platform.Dialogs.Remove(dialog);
            if (dialog is AlertArguments alert) alert.SetResult((bool)result);
            else ((ActionSheetArguments)dialog).SetResult((string)result);
        }

        public void Type(string target, string text)
        {
            Line line = Find(target);
            OnMain(() =>
            {
                if (!(line.Target is Entry entry) || entry.IsReadOnly || !entry.IsEnabled) throw new InvalidOperationException("Cannot type into: " + line.Text);
                // The whole text is set in one step, so the entry's text changes once rather than
                // once per character, as it would with a real keyboard; a read-only or disabled
                // entry gives an error here instead of ignoring the keys.
                entry.Text = text;
            });
            Idle();
        }

        public void Toggle(string target = "switch")
        {
            Line line = Find(target);
            OnMain(() =>
            {
                if (!(line.Target is Switch toggle) || !toggle.IsEnabled) throw new InvalidOperationException("Cannot toggle: " + line.Text);
                toggle.IsToggled = !toggle.IsToggled;
            });
            Idle();
        }

        /// <summary>Back closes an ad or cancels a dialog first, as on Android; else the activity's.</summary>
        public void Back()
        {
            OnMain(() =>
            {
                if (InterstitialAd.OnScreen != null) InterstitialAd.OnScreen = null;
                else if (Platform.Dialogs.Count == 0) Activity.OnBackPressed();
                else if (Platform.Dialogs[Platform.Dialogs.Count - 1] is AlertArguments alert) Answer(alert.Cancel == null);
                else Answer(((ActionSheetArguments)Platform.Dialogs[Platform.Dialogs.Count - 1]).Cancel);
            });
            Idle();
        }

        public static void Network(bool on)
        {
            // Only the NetworkAccess property changes. The stub Connectivity has no
            // ConnectivityChanged event, which Xamarin.Essentials raises when the network changes,
            // so the app sees the new state only when it next reads the property.
            Connectivity.NetworkAccess = on ? NetworkAccess.Internet : NetworkAccess.None;
        }

        /// <summary>Waits until some line of the screen holds the text; false after the time.</summary>
        public bool WaitFor(string text, int seconds = 15)
        {
            var watch = Stopwatch.StartNew();
            do
            {
                if (Screen().Contains(text)) return true;
                Thread.Sleep(30);
            }
            while (watch.Elapsed < TimeSpan.FromSeconds(seconds));
            return false;
        }

        public void Dispose()
        {
            Looper.MainLooper.Quit();
        }
    }
}
