// Stand-in for the Android device: AndroidX compat, Google Play services, Firebase and
// Plugin.CurrentActivity, backed by HeadlessDevice.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Headless;
using AndroidPermission = Android.Content.PM.Permission;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// The context is ignored; unlike AndroidX, which checks the app's own grant with the
        /// system, the answer comes from HeadlessDevice.Current.
        /// </summary>
        public static AndroidPermission CheckSelfPermission(Context context, string permission) =>
            HeadlessDevice.Current.IsGranted(permission) ? AndroidPermission.Granted : AndroidPermission.Denied;
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            HeadlessDevice.Current.RequestPermissions(activity, permissions, requestCode);
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>
        /// Always Success here, with the context ignored, unlike Play services, which checks the
        /// device; below, any other code counts as resolvable and is named SERVICE_MISSING.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;

        public bool IsUserResolvableError(int errorCode) => errorCode != ConnectionResult.Success;

        public string GetErrorString(int errorCode) => errorCode == ConnectionResult.Success ? "SUCCESS" : "SERVICE_MISSING";
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The device's push token, kept in the device folder.</summary>
        public string Token => HeadlessDevice.Current.PushToken;
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage
    {
        readonly Notification _notification;

        public RemoteMessage(string body, IDictionary<string, string> data)
        {
            _notification = body == null ? null : new Notification { Body = body };
            Data = data;
        }

        public IDictionary<string, string> Data { get; }

        public Notification GetNotification() => _notification;

        public class Notification
        {
            public string Body { get; internal set; }
        }
    }

    /// <summary>Told when the device's token changes (named in this namespace, where the head looks for it).</summary>
    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        public Activity Activity { get; set; }
    }
}
