// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android) and for
// FFImageLoading's renderer, headless: Forms runs on the main looper with real timers and a ticker
// for animations, renderers are created from [assembly: ExportRenderer] for the views they
// render, pages are shown as the app pushes them, and alerts and action sheets wait for the
// phone's user to answer them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Platform.Android.Platform.Context = activity;
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, HeadlessResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class ViewRenderer : global::Android.Views.View
    {
        public ViewRenderer(Context context) : base(context)
        {
        }

        public View Element { get; private set; }

        public global::Android.Views.View Control { get; private set; }

        public void SetElement(View element)
        {
            View old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<View>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<View> e)
        {
        }

        protected void SetNativeControl(global::Android.Views.View control)
        {
            Control = control;
        }
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public int TabLayoutResource { get; set; }
        public int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            Platform.Load(application);
        }
    }

    /// <summary>
    /// The shown pages, their renderers and the open alerts. Everything here runs on the main
    /// looper.
    /// </summary>
    public static class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, ViewRenderer> renderers = new ConditionalWeakTable<VisualElement, ViewRenderer>();

        internal static Context Context;

        public static Application Application { get; private set; }

        /// <summary>Open alerts (AlertArguments or ActionSheetArguments); the last is on top.</summary>
        public static List<object> Dialogs { get; } = new List<object>();

        /// <summary>How many times faster than real time Device.StartTimer runs; tests raise it.</summary>
        public static double TimerSpeed { get; set; } = 1;

        /// <summary>The page on the screen: the top modal page, else the main page.</summary>
        public static Page CurrentPage
        {
            get
            {
                IReadOnlyList<Page> modals = Application.NavigationProxy.ModalStack;
                return modals.Count > 0 ? modals[modals.Count - 1] : Application.MainPage;
            }
        }

        internal static void Load(Application application)
        {
            Application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(application, Page.AlertSignalName, (page, args) => Looper.MainLooper.Post(() => Dialogs.Add(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(application, Page.ActionSheetSignalName, (page, args) => Looper.MainLooper.Post(() => Dialogs.Add(args)));
            application.ModalPushed += (s, e) => Show(e.Modal);
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage)) return;
                // A new main page replaces everything shown before it, the modal pages too.
                while (application.NavigationProxy.ModalStack.Count > 0) application.NavigationProxy.PopModalAsync(false);
                Show(application.MainPage);
            };
            Show(application.MainPage);
            application.SendStart();
        }

        static void Show(Page page)
        {
            if (page == null) return;
            page.IsPlatformEnabled = true;
            page.SendAppearing();
            Render(page);
        }

        /// <summary>Creates the renderers that the page's visible views still lack.</summary>
        public static void Render(Element element)
        {
            if (element is VisualElement visual)
            {
                if (!visual.IsVisible) return;
                if (visual is ScrollView scroll && !renderers.TryGetValue(scroll, out _))
                {
                    // In this stub a scroll request moves nothing and only reports that scrolling
                    // finished; on Android the native view scrolls first.
                    scroll.ScrollToRequested += (s, e) => Looper.MainLooper.Post(() => scroll.SendScrollFinished());
                    renderers.Add(scroll, null);
                }
                Type handler = Registrar.Registered.GetHandlerType(visual.GetType());
                if (handler != null && typeof(ViewRenderer).IsAssignableFrom(handler) && !renderers.TryGetValue(visual, out _))
                {
                    var renderer = (ViewRenderer)Activator.CreateInstance(handler, Context);
                    renderers.Add(visual, renderer);
                    renderer.SetElement((View)visual);
                }
            }
            foreach (Element child in ((IElementController)element).LogicalChildren.ToList())
                Render(child);
        }

        public static ViewRenderer GetRenderer(VisualElement element)
        {
            return renderers.TryGetValue(element, out ViewRenderer renderer) ? renderer : null;
        }
    }

    sealed class HeadlessPlatformServices : IPlatformServices
    {
        static readonly HttpClient client = new HttpClient();
        static readonly HashSet<Timer> timers = new HashSet<Timer>();

        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub; Xamarin.Forms on Android reports Dark when the system is in
        /// night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            Looper.MainLooper.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new HeadlessTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Large: return 22;
                default: return 18;
            }
        }

        public Color GetNamedColor(string name)
        {
            // Every name gives Color.Default in this stub; Xamarin.Forms on Android resolves the
            // names of Android system colors.
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return client.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("No isolated storage on the headless platform.");
        }

        public void OpenUriAction(Uri uri)
        {
            throw new NotSupportedException("The app opens links through Xamarin.Essentials.Launcher.");
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            TimeSpan period = TimeSpan.FromTicks(Math.Max(1, (long)(interval.Ticks / Platform.TimerSpeed)));
            Timer timer = null;
            timer = new Timer(_ => Looper.MainLooper.Post(() =>
            {
                if (!timers.Contains(timer) || callback()) return;
                timers.Remove(timer);
                timer.Dispose();
            }, true), null, Timeout.InfiniteTimeSpan, period);
            timers.Add(timer);
            timer.Change(period, period);
        }

        public void QuitApplication()
        {
            Looper.MainLooper.Quit();
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every view measures 0 by 0 in this stub, whereas on Android the native control is
            // measured against the constraints. Layouts that depend on text or image size
            // therefore differ.
            return new SizeRequest(new Size(0, 0));
        }
    }

    sealed class HeadlessTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer()
        {
            timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 0, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    sealed class HeadlessDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// These sizes are fixed in this stub for any device; Android reports the device's real
        /// display metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    sealed class HeadlessResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>The app draws no cached images, so there is no renderer to register.</summary>
        public static void Init(bool? enableFastRenderer)
        {
            IsInitialized = true;
        }
    }
}
