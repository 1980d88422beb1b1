/*
 * Handles Firebase messaging events through two services that share App.ViewModel.
 * MyFirebaseMessagingService shows a message's notification part as a system notification that
 * opens MainActivity. It also turns a "gvurl" data entry into a full URL in PushUrl.
 * MyFirebaseIIDService stores each refreshed registration token in PushToken.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Firebase.Messaging;
using Dalvaren.MobileApp.Droid;

namespace Dalvaren.MobileApp.Droid.Notifications
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseMsgService";
        const string CHANNEL_ID = "dalvaren_messages";
        // Showing the notification and handing off the URL are independent steps, so a message may
        // carry either one, both or neither.
        public override void OnMessageReceived(RemoteMessage message)
        {
            var notification = message.GetNotification();
            if (notification != null) {
                this.SendNotification(notification.Body);
            }
            // Checking Application.Current first keeps App.ViewModel from being touched before the
            // Forms application exists. The path is appended as it stands, so "user/5" becomes the
            // site root followed by "user/5".
            if(message.Data.TryGetValue("gvurl", out string path)
                && Xamarin.Forms.Application.Current != null) {
                App.ViewModel.PushUrl = "https://www.dalvaren.example/" + path;
            }
        }

        void SendNotification(string messageBody)
        {
            var intent = new Intent(this, typeof(MainActivity));
            // ClearTop reuses a running MainActivity and closes any activities above it instead of
            // stacking another copy.
            intent.AddFlags(ActivityFlags.ClearTop);
            // OneShot lets this pending intent be sent only once.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);

#pragma warning disable CS0618 // Type or member is obsolete
            var notificationBuilder = new Notification.Builder(this)
                        .SetSmallIcon(Resource.Drawable.icon_gv_main)
                        .SetContentTitle("Dalvaren")
                        .SetContentText(messageBody)
                        .SetAutoCancel(true)
                        .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManager.FromContext(this);
            // Android 8.0 and later show a notification only on a channel the app has created.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O) {
                notificationManager.CreateNotificationChannel(new NotificationChannel(CHANNEL_ID, "Dalvaren", NotificationImportance.Default));
                notificationBuilder.SetChannelId(CHANNEL_ID);
            }
            // Each post uses id 0, so a new notification replaces the one still shown.
            notificationManager.Notify(0, notificationBuilder.Build());
#pragma warning restore CS0618 // Type or member is obsolete
        }
    }

    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";
        public override void OnTokenRefresh()
        {
            // The token is read from the instance-id singleton rather than passed in, then logged
            // and stored.
            var refreshedToken = Firebase.Iid.FirebaseInstanceId.Instance.Token;
            Log.Debug(TAG, "Refreshed token: " + refreshedToken);
            SendRegistrationToServer(refreshedToken);
        }

        void SendRegistrationToServer(string token)
        {
            System.Console.WriteLine("Token Retrieved:" + token);
            App.ViewModel.PushToken = token;
        }
    }
}
