// Stand-in for the Android device: a headless phone. One main thread runs the activities and the
// Forms app; commands come as text (standard input for the start, method calls for tests); the
// screen is printed whenever what it shows changes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Firebase.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Activity = Android.App.Activity;
using Application = Xamarin.Forms.Application;

namespace Android.Headless
{
    public class HeadlessDevice
    {
        public static HeadlessDevice Current { get; private set; }

        public string Home { get; }
        public Assembly AppAssembly { get; }
        /// <summary>The phone's theme setting, kept in DEVICE_HOME/theme.</summary>
        public bool DarkTheme => File.Exists(Path.Combine(Home, "theme")) && File.ReadAllText(Path.Combine(Home, "theme")) == "dark";
        public bool Closed { get; private set; }

        /// <summary>While an animation runs, commands wait for it to end, as a person would.</summary>
        internal volatile bool Animating;

        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _mainThread;
        readonly List<Activity> _activities = new List<Activity>();
        readonly List<(string Text, string[] Buttons, Action<string> Answer)> _dialogs = new List<(string, string[], Action<string>)>();
        readonly List<Notification> _notifications = new List<Notification>();
        internal readonly HashSet<string> NotificationChannels = new HashSet<string>();
        readonly ConditionalWeakTable<WebView, WebViewRenderer> _renderers = new ConditionalWeakTable<WebView, WebViewRenderer>();
        readonly StringBuilder _output = new StringBuilder();
        readonly TextWriter _console;
        int _mark;
        Application _app;
        Page _shownPage;
        string _shownScreen;
        string _browser;

        HeadlessDevice(Assembly appAssembly, string home)
        {
            AppAssembly = appAssembly;
            Home = home;
            Directory.CreateDirectory(home);
            _console = Console.Out;
            Console.SetOut(new Tee(this));
            _mainThread = new Thread(_Loop) { IsBackground = true, Name = "main" };
            _mainThread.Start();
        }

        /// <summary>Switches the device on with the app installed; DEVICE_HOME (or home) holds its files.</summary>
        public static HeadlessDevice Start(Assembly appAssembly, string home = null)
        {
            home ??= Environment.GetEnvironmentVariable("DEVICE_HOME") ?? Path.Combine(Path.GetTempPath(), "dalvaren-device");
            return Current = new HeadlessDevice(appAssembly, home);
        }

        /// <summary>Runs commands from a reader (standard input) until quit or its end.</summary>
        public void RunConsole(TextReader input)
        {
            string line;
            while (!Closed && (line = input.ReadLine()) != null)
                Command(line);
            if (!Closed)
                Command("quit");
        }

        #region Main thread

        public bool OnMainThread => Thread.CurrentThread == _mainThread;

        public void Post(Action action)
        {
            if (!_queue.IsAddingCompleted)
                _queue.Add(action);
        }

        void _Invoke(Action action)
        {
            using var done = new ManualResetEventSlim();
            Post(() => { try { action(); } finally { done.Set(); } });
            // The wait is capped at 30 s, after which the command returns even if the action is
            // still queued or running.
            done.Wait(TimeSpan.FromSeconds(30));
        }

        void _Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                    if (_queue.Count == 0)
                        _Refresh();
                }
                catch (Exception ex)
                {
                    // Unlike Android, an exception thrown by the app is printed and the main loop
                    // goes on, so the app is not killed.
                    Console.WriteLine("[device] the app threw: " + ex);
                }
            }
        }

        class MainThreadContext : SynchronizationContext
        {
            readonly HeadlessDevice _device;

            public MainThreadContext(HeadlessDevice device) { _device = device; }

            public override void Post(SendOrPostCallback d, object state) => _device.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_device.OnMainThread) d(state);
                else _device._Invoke(() => d(state));
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        #endregion

        #region Output

        class Tee : TextWriter
        {
            readonly HeadlessDevice _device;

            public Tee(HeadlessDevice device) { _device = device; }

            public override Encoding Encoding => Encoding.UTF8;

            public override void Write(char value) => Write(value.ToString());

            public override void Write(string value)
            {
                lock (_device._output)
                {
                    _device._output.Append(value);
                    _device._console.Write(value);
                    Monitor.PulseAll(_device._output);
                }
            }

            public override void WriteLine(string value) => Write(value + Environment.NewLine);
        }

        /// <summary>All that the device has printed since it started.</summary>
        public string Output
        {
            get { lock (_output) return _output.ToString(); }
        }

        /// <summary>Waits up to the timeout for text printed since the last command other than wait.</summary>
        public bool Wait(string text, int seconds = 30)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            lock (_output)
            {
                while (_output.ToString(_mark, _output.Length - _mark).IndexOf(text, StringComparison.Ordinal) < 0)
                {
                    var left = until - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return false;
                    Monitor.Wait(_output, left);
                }
                return true;
            }
        }

        #endregion

        #region Commands

        /// <summary>Runs one command as typed at the device's console.</summary>
        public void Command(string line)
        {
            var words = _Split(line);
            if (words.Count == 0)
                return;
            var verb = words[0].ToLowerInvariant();
            string Arg(int i) => i < words.Count ? words[i] : null;
            string Rest(int i) => string.Join(" ", words.Skip(i));

            if (verb == "wait")
            {
                var found = Wait(Rest(1));
                Console.WriteLine(found ? "[device] seen: " + Rest(1) : "[device] not seen within 30 s: " + Rest(1));
                return;
            }
            lock (_output) _mark = _output.Length;
            // Commands wait up to 5 s for running animations to end, then go ahead anyway.
            SpinWait.SpinUntil(() => !Animating, TimeSpan.FromSeconds(5));

            switch (verb)
            {
                case "screen": _Invoke(() => Console.Write(_Screen())); break;
                case "type": _Invoke(() => _Find<Entry>(Arg(1), e => e.Placeholder).Text = Rest(2)); break;
                case "tap": _Invoke(() => _Tap(Rest(1))); break;
                case "pick": _Invoke(() => _Pick(Arg(1), Rest(2))); break;
                case "answer": _Invoke(() => _Answer(Rest(1))); break;
                case "back": _Invoke(() => _Top?.OnBackPressed()); break;
                case "open": _Invoke(() => _WebRenderer()?.LoadUrl(Arg(1))); break;
                case "signin": _SignIn(Arg(1)); break;
                case "close": _Invoke(() => _CloseBrowser()); break;
                case "push": _Invoke(() => _Push(Arg(1), Arg(2))); break;
                case "notification": _Invoke(() => _TapNotification()); break;
                case "token": _Invoke(() => _NewToken()); break;
                case "launch": _Invoke(() => Launch(Arg(1))); break;
                case "pause": _Invoke(() => _Top?.Pause()); break;
                case "resume": _Invoke(() => _Top?.Resume()); break;
                case "theme":
                    File.WriteAllText(Path.Combine(Home, "theme"), Arg(1) == "dark" ? "dark" : "light");
                    Console.WriteLine("[device] theme " + (DarkTheme ? "dark" : "light"));
                    break;
                case "quit": Quit(); break;
                default: Console.WriteLine("[device] unknown command: " + verb); break;
            }
        }

        static List<string> _Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (var c in line.Trim())
            {
                if (c == '"') { quoted = !quoted; any = true; }
                else if (c == ' ' && !quoted)
                {
                    if (any) words.Add(word.ToString());
                    word.Clear();
                    any = false;
                }
                else { word.Append(c); any = true; }
            }
            if (any) words.Add(word.ToString());
            return words;
        }

        /// <summary>Starts the launcher activity with a link, or with extras given as key=value.</summary>
        public void Launch(string argument = null)
        {
            // First throws when no type in the app assembly has an Activity attribute with
            // MainLauncher set.
            var launcher = AppAssembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var intent = new Intent(Android.App.Application.Context, launcher);
            if (argument != null && argument.Contains("://"))
                intent.SetData(Android.Net.Uri.Parse(argument));
            else if (argument != null && argument.Contains('='))
                intent.PutExtra(argument.Substring(0, argument.IndexOf('=')), argument.Substring(argument.IndexOf('=') + 1));
            StartActivity(intent);
        }

        /// <summary>The app is stopped as Android stops it: paused (its properties saved), then gone.</summary>
        public void Quit()
        {
            if (Closed)
                return;
            // Stopping only pauses the top activity, which lets the Forms app sleep and save its
            // properties. Activities get no stop or destroy call, unlike on Android.
            _Invoke(() => _Top?.Pause());
            Closed = true;
            _queue.CompleteAdding();
            _mainThread.Join(TimeSpan.FromSeconds(10));
            Console.SetOut(_console);
            if (Current == this)
                Current = null;
        }

        T _Find<T>(string key, Func<T, string> text) where T : Element
        {
            var names = _Names();
            var found = _Visible(_shownPage).OfType<T>().FirstOrDefault(e => names.TryGetValue(e, out var n) && n == key)
                ?? _Visible(_shownPage).OfType<T>().FirstOrDefault(e => string.Equals(text(e), key, StringComparison.OrdinalIgnoreCase));
            return found ?? throw new InvalidOperationException($"nothing on screen is called {key}");
        }

        void _Tap(string key)
        {
            var names = _Names();
            var target = _Visible(_shownPage).FirstOrDefault(e => (e is Button || e is Switch) && names.TryGetValue(e, out var n) && n == key)
                ?? _Visible(_shownPage).FirstOrDefault(e => e is Button b && (string.Equals(b.Text, key, StringComparison.OrdinalIgnoreCase)
                    || (b.ImageSource is FileImageSource f && (f.File == key || Path.GetFileNameWithoutExtension(f.File) == key))));
            switch (target)
            {
                case Switch s: s.IsToggled = !s.IsToggled; break;
                case Button b when b.IsEnabled: ((IButtonController)b).SendClicked(); break;
                case Button _: Console.WriteLine($"[device] {key} is disabled"); break;
                default: Console.WriteLine($"[device] nothing on screen is called {key}"); break;
            }
        }

        void _Pick(string key, string item)
        {
            var picker = _Find<Picker>(key, p => p.Title);
            picker.SelectedIndex = picker.Items.IndexOf(item);
        }

        void _Answer(string button)
        {
            if (_dialogs.Count == 0)
            {
                Console.WriteLine("[device] no dialog is open");
                return;
            }
            var dialog = _dialogs[0];
            var chosen = dialog.Buttons.FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
            if (chosen == null)
            {
                Console.WriteLine($"[device] the dialog has no button {button}");
                return;
            }
            _dialogs.RemoveAt(0);
            dialog.Answer(chosen);
        }

        #endregion

        #region Activities

        Activity _Top => _activities.LastOrDefault();

        public void StartActivity(Intent intent) => Post(() => _Start(intent));

        void _Start(Intent intent)
        {
            // An activity is chosen only by an exact match of DataScheme with the intent's scheme.
            // Actions, categories, DataSchemes, hosts and path prefixes are not compared, as
            // Android would compare them, and the first matching type wins.
            var type = intent.Component ?? AppAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>()
                .Any(f => f.DataScheme != null && f.DataScheme == intent.Data?.Scheme));
            if (type == null)
            {
                Console.WriteLine("[device] no activity opens " + intent.DataString);
                return;
            }
            // LaunchMode is never consulted. With ClearTop, the existing instance and all
            // activities above it are removed and a new instance is created, even where Android
            // would deliver the intent to a SingleTop activity already on top.
            if (intent.Flags.HasFlag(ActivityFlags.ClearTop) && _activities.Any(a => a.GetType() == type))
            {
                var from = _activities.FindIndex(a => a.GetType() == type);
                foreach (var old in _activities.Skip(from).Reverse().ToList())
                {
                    old.Pause();
                    old.Finished = true;
                    _activities.Remove(old);
                }
            }
            var top = _Top;
            top?.Pause();
            if (top != null && top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
            {
                top.Finished = true;
                _activities.Remove(top);
            }
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            _activities.Add(activity);
            activity.Create();
            // While the browser is open, the new activity stays created but paused; closing the
            // browser or signing in resumes it.
            if (!activity.Finished && _browser == null)
                activity.Resume();
        }

        public void Finish(Activity activity)
        {
            activity.Finished = true;
            activity.Pause();
            bool wasTop = _Top == activity;
            _activities.Remove(activity);
            if (!wasTop)
                return;
            // Removing the last activity leaves the home screen. Otherwise the new top resumes on
            // a later turn of the main loop, and only if no browser covers it.
            if (_activities.Count == 0)
                Console.WriteLine("[device] the app was closed: home screen");
            else
                Post(() => { if (_browser == null) _Top?.Resume(); });
        }

        /// <summary>Shows a Forms application on the screen.</summary>
        public void Show(Application app)
        {
            _app = app;
            _shownPage = null;
        }

        #endregion

        #region Dialogs, permissions, notifications, push

        public void ShowAlert(AlertArguments alert)
        {
            var buttons = new[] { alert.Accept, alert.Cancel }.Where(b => b != null).ToArray();
            Console.WriteLine($"[alert] {alert.Title}: {alert.Message} " + string.Join(" ", buttons.Select(b => $"[{b}]")));
            _dialogs.Add((alert.Title, buttons, chosen => alert.SetResult(chosen == alert.Accept)));
        }

        string _PermissionsFile => Path.Combine(Home, "permissions.txt");

        public bool IsGranted(string permission) => File.Exists(_PermissionsFile) && File.ReadAllLines(_PermissionsFile).Contains(permission);

        public void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var asked = permissions.Where(p => !IsGranted(p)).ToList();
            // Results always arrive on a later turn of the main loop, and granted permissions
            // persist in permissions.txt, never asked again. A denied one is asked again on the
            // next request.
            void Answer() => Post(() => activity.OnRequestPermissionsResult(requestCode, permissions,
                permissions.Select(p => IsGranted(p) ? Content.PM.Permission.Granted : Content.PM.Permission.Denied).ToArray()));
            if (asked.Count == 0)
            {
                Answer();
                return;
            }
            Console.WriteLine($"[permission] Allow the app to {string.Join(", ", asked)}? [Allow] [Deny]");
            _dialogs.Add(("permission", new[] { "Allow", "Deny" }, chosen =>
            {
                if (chosen == "Allow")
                    File.AppendAllLines(_PermissionsFile, asked);
                Answer();
            }));
        }

        /// <summary>As on Android 8.0 and later (this device runs 10), a notification on no created channel is dropped.</summary>
        public void Notify(int id, Notification notification)
        {
            // A null or unknown channel id drops the notification, so CreateNotificationChannel
            // must run before Notify.
            if (!NotificationChannels.Contains(notification.ChannelId))
            {
                Console.WriteLine("[device] notification dropped: its channel was never created");
                return;
            }
            // Posting with an id already shown replaces that notification, as on Android.
            _notifications.RemoveAll(n => n.Id == id);
            notification.Id = id;
            _notifications.Add(notification);
            Console.WriteLine($"[notification] {notification.Title}: {notification.Text} (icon {notification.Icon})");
        }

        void _TapNotification()
        {
            var notification = _notifications.LastOrDefault();
            if (notification == null)
            {
                Console.WriteLine("[device] no notification");
                return;
            }
            _notifications.Remove(notification);
            if (notification.ContentIntent != null)
                StartActivity(notification.ContentIntent.Intent);
        }

        /// <summary>The device's push token, kept in DEVICE_HOME/push-token.</summary>
        public string PushToken
        {
            get
            {
                var file = Path.Combine(Home, "push-token");
                if (!File.Exists(file))
                    File.WriteAllText(file, "token-" + Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file);
            }
        }

        IEnumerable<T> _Services<T>(string action) => AppAssembly.GetTypes()
            .Where(t => typeof(T).IsAssignableFrom(t) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)))
            .Select(t => (T)Activator.CreateInstance(t));

        void _NewToken()
        {
            File.Delete(Path.Combine(Home, "push-token"));
            Console.WriteLine("[device] new push token " + PushToken);
            foreach (var service in _Services<FirebaseInstanceIdService>("com.google.firebase.INSTANCE_ID_EVENT"))
                service.OnTokenRefresh();
        }

        void _Push(string text, string path)
        {
            var data = new Dictionary<string, string>();
            if (path != null)
                data["gvurl"] = path;
            foreach (var service in _Services<FirebaseMessagingService>("com.google.firebase.MESSAGING_EVENT"))
                service.OnMessageReceived(new RemoteMessage(text, data));
        }

        #endregion

        #region Browser

        /// <summary>Opens the device's browser at an address; the app's activity pauses behind it.</summary>
        public void OpenBrowser(string url)
        {
            Post(() =>
            {
                _browser = url;
                _Top?.Pause();
                Console.WriteLine("[browser] " + url);
            });
        }

        void _CloseBrowser()
        {
            if (_browser == null)
                return;
            _browser = null;
            Console.WriteLine("[browser] closed");
            _Top?.Resume();
        }

        /// <summary>Signs in on the browser's page: loads it with login_hint and follows redirects to the app's callback.</summary>
        void _SignIn(string email)
        {
            var url = _browser;
            if (url == null)
            {
                Console.WriteLine("[device] the browser is not open");
                return;
            }
            url += (url.Contains('?') ? "&" : "?") + "login_hint=" + Uri.EscapeDataString(email ?? "");
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            // Redirects are followed by hand, up to 10 hops, and the loop stops at the first
            // address whose scheme is not http or https, which is taken as the app's callback.
            for (int hop = 0; hop < 10 && url.StartsWith("http"); hop++)
            {
                var response = http.GetAsync(url).GetAwaiter().GetResult();
                if (response.Headers.Location == null)
                {
                    Console.WriteLine($"[browser] {url} answered {(int)response.StatusCode}");
                    return;
                }
                url = response.Headers.Location.IsAbsoluteUri ? response.Headers.Location.OriginalString : new Uri(new Uri(url), response.Headers.Location).ToString();
            }
            Console.WriteLine("[browser] redirected to " + url);
            _Invoke(() =>
            {
                _browser = null;
                // The intent carries only data, so _Start picks the activity whose intent filter's
                // DataScheme matches the callback's scheme.
                _Start(new Intent().SetData(Android.Net.Uri.Parse(url)));
            });
        }

        #endregion

        #region Screen

        Page _VisiblePage()
        {
            if (_app == null)
                return null;
            Page page = _app.NavigationProxy.ModalStack.LastOrDefault() ?? _app.MainPage;
            while (page is IPageContainer<Page> container && container.CurrentPage != null)
                page = container.CurrentPage;
            return page;
        }

        /// <summary>Sends Appearing and Disappearing as the visible page changes, gives web views their renderer, and prints the screen when it changed.</summary>
        void _Refresh()
        {
            // Appearing handlers may switch pages again, so this repeats up to 10 times, printing
            // each page that is passed through on the way.
            for (int i = 0; i < 10 && _VisiblePage() != _shownPage; i++)
            {
                var old = _shownPage;
                _shownPage = _VisiblePage();
                old?.SendDisappearing();
                if (_shownPage != null)
                {
                    _shownPage.IsPlatformEnabled = true;
                    _shownPage.SendAppearing();
                }
                if (_VisiblePage() != _shownPage)
                    _PrintScreen();
            }
            if (_shownPage == null)
                return;
            foreach (var webView in _Visible(_shownPage, all: true).OfType<WebView>())
            {
                if (!_renderers.TryGetValue(webView, out _))
                {
                    var renderer = _NewRenderer(webView);
                    _renderers.Add(webView, renderer);
                    renderer.SetElement(webView);
                }
            }
            _PrintScreen();
        }

        void _PrintScreen()
        {
            var screen = _Screen();
            if (screen != _shownScreen)
            {
                _shownScreen = screen;
                Console.Write(screen);
            }
        }

        WebViewRenderer _NewRenderer(WebView webView)
        {
            var exported = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetCustomAttributesData())
                .Where(a => a.AttributeType == typeof(ExportRendererAttribute))
                .Select(a => (Element: (Type)a.ConstructorArguments[0].Value, Renderer: (Type)a.ConstructorArguments[1].Value))
                .Where(r => r.Element.IsInstanceOfType(webView) && typeof(WebViewRenderer).IsAssignableFrom(r.Renderer))
                .OrderByDescending(r => r.Element == webView.GetType())
                .Select(r => r.Renderer).FirstOrDefault() ?? typeof(WebViewRenderer);
            // The top activity is passed as the renderer's Context; with no activity it is null.
            return (WebViewRenderer)Activator.CreateInstance(exported, _Top);
        }

        WebViewRenderer _WebRenderer()
        {
            var webView = _Visible(_shownPage, all: true).OfType<WebView>().FirstOrDefault();
            if (webView != null && _renderers.TryGetValue(webView, out var renderer))
                return renderer;
            Console.WriteLine("[device] no web view on screen");
            return null;
        }

        /// <summary>The element and what it holds that is visible (or all of it, hidden or not).</summary>
        static IEnumerable<Element> _Visible(Element element, bool all = false)
        {
            // A hidden element hides everything it holds, unless all is set, as when looking for
            // web views.
            if (element == null || !all && element is VisualElement v && !v.IsVisible)
                yield break;
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var e in _Visible(child, all))
                    yield return e;
        }

        Dictionary<Element, string> _Names() => _shownPage == null ? new Dictionary<Element, string>() :
            _shownPage.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(f => typeof(Element).IsAssignableFrom(f.FieldType))
                .Select(f => (Element: (Element)f.GetValue(_shownPage), f.Name))
                .Where(p => p.Element != null).GroupBy(p => p.Element).ToDictionary(g => g.Key, g => g.First().Name);

        static string _Hex(Color c) => c == Color.Default ? "default" : $"#{(int)(c.R * 255):X2}{(int)(c.G * 255):X2}{(int)(c.B * 255):X2}";

        string _Screen()
        {
            if (_shownPage == null)
                return "[screen] home screen" + Environment.NewLine;
            var names = _Names();
            string Name(Element e) => names.TryGetValue(e, out var n) ? n + " " : "";
            var screen = new StringBuilder($"[screen] {_shownPage.GetType().Name}, background {_Hex(_shownPage.BackgroundColor)}{Environment.NewLine}");
            foreach (var e in _Visible(_shownPage))
            {
                string line = e switch
                {
                    Label l when !string.IsNullOrEmpty(l.Text) => $"Label \"{l.Text}\"",
                    Entry en => $"Entry {Name(en)}\"{en.Placeholder}\": " + (en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text),
                    Button b => $"Button {Name(b)}" + (b.ImageSource is FileImageSource f ? $"[{f.File}]" : $"\"{b.Text}\"") + (b.IsEnabled ? "" : " (disabled)"),
                    Switch s => $"Switch {Name(s)}" + (s.IsToggled ? "on" : "off"),
                    Picker p => $"Picker {Name(p)}\"{p.Title}\" [{string.Join(", ", p.Items)}]: {p.SelectedItem}",
                    ActivityIndicator a when a.IsRunning => $"ActivityIndicator {Name(a)}running",
                    WebView w => $"WebView {Name(w)}" + (_renderers.TryGetValue(w, out var r) ? r.Url : (w.Source as UrlWebViewSource)?.Url),
                    _ => null
                };
                if (line != null)
                    screen.AppendLine("  " + line);
            }
            foreach (var dialog in _dialogs)
                screen.AppendLine($"  dialog \"{dialog.Text}\" " + string.Join(" ", dialog.Buttons.Select(b => $"[{b}]")));
            return screen.ToString();
        }

        #endregion
    }
}
