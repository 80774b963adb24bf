// Stand-in for Xamarin.Android (Mono.Android), which does not build or run here: only the members
// that the Android head calls, plus the main thread's looper that the phone runs the app on.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Android.Content
{
    public class Context
    {
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Unspecified = -1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        /// <summary>Library ids are fixed at build time here, so there is nothing to update.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Views
{
    public class View
    {
        public View(Android.Content.Context context)
        {
            Context = context;
        }

        public Android.Content.Context Context { get; }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Android.Content.Context
    {
        /// <summary>What Android does to start an activity: OnCreate on the main thread.</summary>
        public void PerformCreate(Android.OS.Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnRestart()
        {
        }

        public virtual void OnBackPressed()
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}

namespace Android.OS
{
    public sealed class Bundle
    {
    }

    public static class Process
    {
        public static int MyPid()
        {
            return Environment.ProcessId;
        }

        public static void KillProcess(int pid)
        {
            System.Diagnostics.Process.GetProcessById(pid).Kill();
        }
    }

    /// <summary>
    /// The main thread's message loop. A posted action that throws ends the app, as on Android.
    /// </summary>
    public sealed class Looper
    {
        readonly BlockingCollection<(Action action, bool quiet)> queue = new BlockingCollection<(Action, bool)>();
        readonly Stopwatch quiet = Stopwatch.StartNew();
        int running;

        public static Looper MainLooper { get; private set; }

        public Thread Thread { get; private set; }

        public bool IsCurrentThread => Thread.CurrentThread == Thread;

        /// <summary>Makes the calling thread the main thread.</summary>
        public static void PrepareMainLooper()
        {
            MainLooper = new Looper { Thread = Thread.CurrentThread };
            SynchronizationContext.SetSynchronizationContext(new LooperContext(MainLooper));
        }

        /// <summary>Runs the posted actions until Quit.</summary>
        public static void Loop()
        {
            foreach (var (action, quiet) in MainLooper.queue.GetConsumingEnumerable())
            {
                Interlocked.Exchange(ref MainLooper.running, 1);
                action();
                if (!quiet) MainLooper.quiet.Restart();
                Interlocked.Exchange(ref MainLooper.running, 0);
            }
        }

        public void Post(Action action)
        {
            Post(action, false);
        }

        /// <summary>A quiet action (a timer's tick) does not count against IsIdle once it has run.</summary>
        public void Post(Action action, bool quiet)
        {
            if (!queue.IsAddingCompleted) queue.Add((action, quiet));
        }

        public void Quit()
        {
            queue.CompleteAdding();
        }

        /// <summary>True when nothing has run or waited to run for the given time.</summary>
        public bool IsIdle(TimeSpan time)
        {
            return queue.Count == 0 && running == 0 && quiet.Elapsed >= time;
        }

        sealed class LooperContext : SynchronizationContext
        {
            readonly Looper looper;

            public LooperContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                looper.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    looper.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}

namespace Android.Util
{
    /// <summary>Writes logcat's lines to standard output: level/tag: message.</summary>
    public static class Log
    {
        static int Write(char level, string tag, string msg)
        {
            string line = level + "/" + tag + ": " + msg;
            Console.Out.WriteLine(line);
            return line.Length;
        }

        public static int Error(string tag, string msg)
        {
            return Write('E', tag, msg);
        }

        public static int Warn(string tag, string msg)
        {
            return Write('W', tag, msg);
        }
    }
}

namespace Java.Lang
{
    public class Exception : System.Exception
    {
    }
}
