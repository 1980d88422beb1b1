// Stand-in for the Android device: the Android platform types the head calls, backed by HeadlessDevice.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Headless;
using Android.OS;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// This body is empty, unlike Xamarin.Android, where the call refreshes the app's generated
        /// resource ids.
        /// </summary>
        public static void UpdateIdValues() { }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadContacts = "android.permission.READ_CONTACTS";
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public string GetString(string key) => Values.TryGetValue(key, out var value) ? value : null;

        public void PutString(string key, string value) => Values[key] = value;
    }

    public enum BuildVersionCodes { Froyo = 8, O = 26, Q = 29 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed here at Q (API 29), with Release "10". A real device reports the Android
            /// version it runs.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
            public static string Release => "10";
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string _text;

        Uri(string text) { _text = text; }

        public static Uri Parse(string text) => new Uri(text);

        public string Scheme => _text.Contains(':') ? _text.Substring(0, _text.IndexOf(':')) : null;

        public override string ToString() => _text;
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum ScreenOrientation { Portrait = 1 }

    public enum LaunchMode { SingleTop = 1 }
}

namespace Android.Views
{
    public class View { }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Messages go to standard output as "[log] level/tag: message", not to logcat. The result
        /// is always 0, while Android's Log methods return the number of bytes written.
        /// </summary>
        public static int Info(string tag, string message) => _Print("I", tag, message);

        public static int Debug(string tag, string message) => _Print("D", tag, message);

        static int _Print(string level, string tag, string message)
        {
            Console.WriteLine($"[log] {level}/{tag}: {message}");
            return 0;
        }
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000 }

    public class Context
    {
        public Context ApplicationContext => Android.App.Application.Context;

        public ContentResolver ContentResolver => new ContentResolver();

        /// <summary>The package named in the head's AndroidManifest.xml, beside the app assembly.</summary>
        public string PackageName
        {
            get
            {
                var manifest = Path.Combine(Path.GetDirectoryName(HeadlessDevice.Current.AppAssembly.Location), "AndroidManifest.xml");
                // Read from an AndroidManifest.xml file next to the app assembly, not from an
                // installed package, so a missing file throws when this is read.
                return (string)XDocument.Load(manifest).Root.Attribute("package");
            }
        }

        public void StartActivity(Intent intent) => HeadlessDevice.Current.StartActivity(intent);
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        internal Type Component;
        internal Bundle ExtrasBundle;

        public Intent() { }

        /// <summary>
        /// The context is ignored; the target is kept as the activity's CLR type, not as a
        /// component name.
        /// </summary>
        public Intent(Context context, Type type) { Component = type; }

        public Android.Net.Uri Data { get; private set; }

        public string DataString => Data?.ToString();

        public ActivityFlags Flags { get; private set; }

        public Bundle Extras => ExtrasBundle == null || ExtrasBundle.Values.Count == 0 ? null : ExtrasBundle;

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public string GetStringExtra(string name) => ExtrasBundle?.GetString(name);

        public Intent PutExtra(string name, string value)
        {
            ExtrasBundle ??= new Bundle();
            ExtrasBundle.PutString(name, value);
            return this;
        }

        public Intent PutExtras(Intent source)
        {
            foreach (var pair in source.ExtrasBundle?.Values ?? new Dictionary<string, string>())
                PutExtra(pair.Key, pair.Value);
            return this;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string[] DataSchemes { get; set; }
        public string[] DataHosts { get; set; }
        public string[] DataPathPrefixes { get; set; }
    }

    public static class Application
    {
        public static Context Context { get; } = new Context();
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        internal bool Finished;
        internal bool Paused = true;

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnResume() { }

        protected virtual void OnPause() { }

        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public void Finish() => HeadlessDevice.Current.Finish(this);

        /// <summary>
        /// Always passes null, so an activity here never gets back a saved instance state as it can
        /// after recreation on Android.
        /// </summary>
        internal void Create() => OnCreate(null);

        internal void Resume()
        {
            if (!Paused || Finished) return;
            Paused = false;
            OnResume();
        }

        internal void Pause()
        {
            if (Paused) return;
            Paused = true;
            OnPause();
        }
    }

    public class Service : Context { }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000 }

    public class PendingIntent
    {
        internal Intent Intent;

        /// <summary>
        /// The request code and flags are ignored here; OneShot does not make the intent
        /// single-use, and tapping the notification reuses the same intent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent { Intent = intent };
    }

    public class Notification
    {
        internal int Id, Icon;
        internal string Title, Text, ChannelId;
        internal PendingIntent ContentIntent;

        public class Builder
        {
            readonly Notification _notification = new Notification();

            public Builder(Context context) { }

            public Builder SetSmallIcon(int icon) { _notification.Icon = icon; return this; }
            public Builder SetContentTitle(string title) { _notification.Title = title; return this; }
            public Builder SetContentText(string text) { _notification.Text = text; return this; }
            /// <summary>
            /// Ignored: the device removes every notification that is tapped, so every notification
            /// behaves as if auto-cancel were set.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetContentIntent(PendingIntent intent) { _notification.ContentIntent = intent; return this; }
            public Builder SetChannelId(string channelId) { _notification.ChannelId = channelId; return this; }
            public Notification Build() => _notification;
        }
    }

    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel
    {
        internal readonly string Id;

        /// <summary>
        /// Only the id is kept; the name and importance have no effect on how notifications are
        /// shown.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; }
    }

    public class NotificationManager
    {
        public static NotificationManager FromContext(Context context) => new NotificationManager();

        public void CreateNotificationChannel(NotificationChannel channel) => HeadlessDevice.Current.NotificationChannels.Add(channel.Id);

        public void Notify(int id, Notification notification) => HeadlessDevice.Current.Notify(id, notification);
    }
}

namespace Android.Webkit
{
    public class WebSettings
    {
        string _userAgent;

        public string UserAgentString
        {
            get => _userAgent;
            set { _userAgent = value; Console.WriteLine("[webview] user agent: " + value); }
        }
    }

    /// <summary>The device's web view: it keeps an address and a history, and fetches no pages.</summary>
    public class WebView : Android.Views.View
    {
        public WebSettings Settings { get; } = new WebSettings();

        /// <summary>
        /// Does nothing here; on Android this turns remote debugging of web view contents on or
        /// off.
        /// </summary>
        public static void SetWebContentsDebuggingEnabled(bool enabled) { }
    }
}
