// Stand-in for the Android side of Xamarin.Essentials: the members the libraries call, each doing
// its work on the headless device (stubs/Android).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Headless;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Empty in this stub, whereas the Xamarin.Essentials Init on Android records the activity
        /// and tracks its lifecycle for later calls.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) { }
    }

    public static class AppInfo
    {
        public static string PackageName => Android.App.Application.Context.PackageName;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string _name;

        DevicePlatform(string name) { _name = name; }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => _name == other._name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static Version Version => new Version(Build.VERSION.Release + ".0");
    }

    public static class FileSystem
    {
        /// <summary>
        /// Gives a cache folder under the headless device's home and creates it on each read, where
        /// Xamarin.Essentials returns the Android app's cache directory.
        /// </summary>
        public static string CacheDirectory
        {
            get
            {
                var cache = Path.Combine(HeadlessDevice.Current.Home, "cache");
                Directory.CreateDirectory(cache);
                return cache;
            }
        }
    }

    public class FileBase
    {
        public FileBase(string fullPath) { FullPath = fullPath; }

        public string FullPath { get; }

        public string ContentType { get; set; }
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath) : base(fullPath) { }
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath) : base(fullPath) { }
    }

    public class OpenFileRequest
    {
        public OpenFileRequest(string title, ReadOnlyFile file)
        {
            Title = title;
            File = file;
        }

        public string Title { get; }

        public ReadOnlyFile File { get; }
    }

    public class ShareFileRequest
    {
        public ShareFileRequest(string title, ShareFile file)
        {
            Title = title;
            File = file;
        }

        public string Title { get; }

        public ShareFile File { get; }
    }

    static class Files
    {
        public static string Describe(FileBase file) =>
            $"{file.FullPath} ({(File.Exists(file.FullPath) ? new FileInfo(file.FullPath).Length + " bytes" : "missing")}" +
            (file.ContentType == null ? ")" : ", " + file.ContentType + ")");
    }

    public static class Launcher
    {
        /// <summary>
        /// Only prints the address, where Xamarin.Essentials starts an Android intent to open it.
        /// </summary>
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine("[device] open " + uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(OpenFileRequest request)
        {
            Console.WriteLine($"[device] open file \"{request.Title}\": {Files.Describe(request.File)}");
            return Task.CompletedTask;
        }
    }

    public static class Share
    {
        /// <summary>
        /// Only prints the file, where Xamarin.Essentials opens the Android share sheet.
        /// </summary>
        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine($"[share] file \"{request.Title}\": {Files.Describe(request.File)}");
            return Task.CompletedTask;
        }
    }

    public class WebAuthenticatorResult
    {
        /// <summary>The values in the callback address's query and fragment.</summary>
        public WebAuthenticatorResult(Uri uri)
        {
            foreach (var part in (uri.Query.TrimStart('?') + "&" + uri.Fragment.TrimStart('#')).Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var pair = part.Split('=', 2);
                Properties[Uri.UnescapeDataString(pair[0])] = pair.Length > 1 ? Uri.UnescapeDataString(pair[1].Replace('+', ' ')) : "";
            }
        }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        public string AccessToken => Properties.TryGetValue("access_token", out var token) ? token : null;

        public string IdToken => Properties.TryGetValue("id_token", out var token) ? token : null;
    }

    public static class WebAuthenticator
    {
        static TaskCompletionSource<WebAuthenticatorResult> _pending;
        static string _callbackScheme;

        /// <summary>Opens the device's browser; the result comes when the callback address reaches the callback activity.</summary>
        public static Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            _pending = new TaskCompletionSource<WebAuthenticatorResult>();
            _callbackScheme = callbackUrl.Scheme;
            // Opens the headless device's browser, where Xamarin.Essentials uses a custom tab on
            // Android.
            HeadlessDevice.Current.OpenBrowser(url.ToString());
            return _pending.Task;
        }

        internal static void OnCallback(Uri uri)
        {
            if (_pending != null && uri.Scheme == _callbackScheme)
                _pending.TrySetResult(new WebAuthenticatorResult(uri));
        }
    }

    public static class AppleSignInAuthenticator
    {
        public class Options
        {
            public bool IncludeEmailScope { get; set; }
            public bool IncludeFullNameScope { get; set; }
        }

        public static Task<WebAuthenticatorResult> AuthenticateAsync(Options options) =>
            throw new PlatformNotSupportedException("Sign in with Apple is native on iOS only");
    }

    /// <summary>Receives the sign-in callback address and completes the waiting authentication.</summary>
    public class WebAuthenticatorCallbackActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            WebAuthenticator.OnCallback(new Uri(Intent.DataString));
            Finish();
        }
    }
}
