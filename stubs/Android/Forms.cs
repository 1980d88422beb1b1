// Stand-in for the Android device: Xamarin.Forms.Platform.Android (Forms.Init, FormsApplicationActivity,
// WebViewRenderer), with headless platform services behind Xamarin.Forms.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Headless;
using Android.OS;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        /// <summary>Points Xamarin.Forms at the headless device: platform services, resources, stored properties, alerts.</summary>
        public static void Init(Context activity, Bundle bundle)
        {
            var device = HeadlessDevice.Current;
            Device.PlatformServices = new HeadlessPlatformServices(device);
            // Clearing the shared ticker means the next use of Ticker.Default asks the platform
            // services set above for a new one, which is a HeadlessTicker.
            Ticker.SetDefault(null);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesFile>();
            // The subscription is removed first, so calling Init again does not register the alert
            // handler twice or show each alert twice.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName, (page, alert) => HeadlessDevice.Current.ShowAlert(alert));
        }

        class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// An empty dictionary, so the platform system styles (Device.Styles) resolve to
            /// nothing here.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Application.Properties, kept in DEVICE_HOME/properties.json with each value's type.</summary>
        class PropertiesFile : IDeserializer
        {
            static string _File => Path.Combine(HeadlessDevice.Current.Home, "properties.json");

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                IDictionary<string, object> properties = new Dictionary<string, object>();
                if (File.Exists(_File))
                {
                    foreach (var entry in JsonConvert.DeserializeObject<string[][]>(File.ReadAllText(_File)))
                        properties[entry[0]] = Convert.ChangeType(entry[2], Type.GetType(entry[1]), CultureInfo.InvariantCulture);
                }
                return Task.FromResult(properties);
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                var entries = properties.Where(p => p.Value != null)
                    .Select(p => new[] { p.Key, p.Value.GetType().FullName, Convert.ToString(p.Value, CultureInfo.InvariantCulture) });
                File.WriteAllText(_File, JsonConvert.SerializeObject(entries));
                return Task.CompletedTask;
            }
        }
    }

    class HeadlessPlatformServices : IPlatformServices
    {
        readonly HeadlessDevice _device;

        public HeadlessPlatformServices(HeadlessDevice device) { _device = device; }

        public bool IsInvokeRequired => !_device.OnMainThread;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => _device.DarkTheme ? OSAppTheme.Dark : OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _device.Post(action);

        public Ticker CreateTicker() => new HeadlessTicker(_device);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(input)));

        /// <summary>
        /// Fixed sizes that ignore the element type and useOldSizes. Default and every other named
        /// size give 14, where Android derives sizes from its own text appearance.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 16, NamedSize.Large => 20, _ => 14
        };

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            await new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// Throws here instead of returning isolated storage for the app.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// Only prints the address, where Android starts an activity to open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("[device] open " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _device.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication() => _device.Quit();

        /// <summary>
        /// Every native view measures 0 × 0 here, because nothing is drawn.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    /// <summary>Sends animation frames on the main thread every 16 ms while animations run.</summary>
    class HeadlessTicker : Ticker
    {
        readonly HeadlessDevice _device;
        Timer _timer;

        public HeadlessTicker(HeadlessDevice device) { _device = device; }

        protected override void EnableTimer()
        {
            _device.Animating = true;
            _timer = new Timer(_ => _device.Post(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
            _device.Animating = false;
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

    /// <summary>
    /// The activity that hosts the Forms application: start, sleep and resume reach it, and back
    /// pops a modal, else asks the page, else leaves the app.
    /// </summary>
    public class FormsApplicationActivity : Activity
    {
        Application _application;
        bool _paused;

        protected void LoadApplication(Application application)
        {
            _application = application;
            Application.SetCurrentApplication(application);
            HeadlessDevice.Current.Show(application);
            application.SendStart();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _paused = true;
            _application?.SendSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The first resume after LoadApplication stops here, since SendStart has already run;
            // sleep and resume are sent only in pairs around a pause.
            if (!_paused)
                return;
            _paused = false;
            HeadlessDevice.Current.Show(_application);
            _application?.SendResume();
        }

        public override void OnBackPressed()
        {
            var navigation = _application?.NavigationProxy;
            if (navigation != null && navigation.ModalStack.Count > 0)
                navigation.PopModalAsync();
            else if (_application?.MainPage == null || !_application.MainPage.SendBackButtonPressed())
                base.OnBackPressed();
        }
    }

    /// <summary>
    /// Renders a WebView on the device's web view: loading an address sends Navigating and, unless
    /// cancelled, records it in the history, prints it and sends Navigated. Pages are not fetched.
    /// </summary>
    public class WebViewRenderer : IWebViewDelegate
    {
        readonly List<string> _history = new List<string>();

        public WebViewRenderer(Context context) { }

        public WebView Element { get; private set; }

        public global::Android.Webkit.WebView Control { get; private set; }

        public string Url => _history.LastOrDefault();

        public void SetElement(WebView element)
        {
            var old = Element;
            Control ??= new global::Android.Webkit.WebView();
            Element = element;
            element.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName)
                    element.Source?.Load(this);
            };
            element.EvalRequested += (s, e) => Console.WriteLine("[webview] eval: " + e.Script);
            element.GoBackRequested += (s, e) => _GoBack();
            OnElementChanged(new ElementChangedEventArgs<WebView>(old, element));
            element.Source?.Load(this);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<WebView> e) { }

        /// <summary>
        /// The HTML is ignored. Only the base URL goes through the navigation path, so a null or
        /// empty base URL loads nothing.
        /// </summary>
        public void LoadHtml(string html, string baseUrl) => LoadUrl(baseUrl);

        public void LoadUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return;
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            Element.SendNavigating(navigating);
            if (navigating.Cancel)
                return;
            _history.Add(url);
            _Arrive(WebNavigationEvent.NewPage, url);
        }

        void _GoBack()
        {
            if (_history.Count < 2)
                return;
            _history.RemoveAt(_history.Count - 1);
            var url = _history.Last();
            Element.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.Back, new UrlWebViewSource { Url = url }, url));
            _Arrive(WebNavigationEvent.Back, url);
        }

        void _Arrive(WebNavigationEvent navigationEvent, string url)
        {
            ((IWebViewController)Element).CanGoBack = _history.Count > 1;
            Console.WriteLine("[webview] loaded " + url);
            // Navigation always reports Success because no page is fetched; network errors cannot
            // occur in this web view.
            Element.SendNavigated(new WebNavigatedEventArgs(navigationEvent, new UrlWebViewSource { Url = url }, url, WebNavigationResult.Success));
        }
    }
}
