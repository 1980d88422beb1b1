using System;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Android.Gms.Common;
using Firebase.Iid;
using Android.Util;
using AndroidX.Core.App;
using Xamarin.Forms.Platform.Android;
using Plugin.CurrentActivity;
using AndroidPermission = Android.Content.PM.Permission;
using Android.Content;
using AndroidX.Core.Content;
using Dalvaren.Shared.JSON;
using Android.Provider;
using Android.Database;
using Android.Webkit;

namespace Dalvaren.MobileApp.Droid
{
    [Activity(Label = "Dalvaren.MobileApp", Icon = "@drawable/icon", MainLauncher = false,
     ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation,ScreenOrientation=ScreenOrientation.Portrait)]
    public class MainActivity : FormsApplicationActivity
    {
        public static MainActivity Instance { get; private set; }
        readonly string TAG = "MainActivity";
        static readonly int REQUEST_CONTACTS = 1;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Instance = this;

            Xamarin.Essentials.Platform.Init(this, bundle);
            Xamarin.Forms.Forms.Init(this, bundle);

#if DEBUG
            // Remote debugging of the web view's pages is for debug builds only.
            WebView.SetWebContentsDebuggingEnabled(true);
#endif

            CrossCurrentActivity.Current.Activity = this;

            FirebaseInstanceId instanceID = null;
            if (IsPlayServicesAvailable())
            {
                instanceID = FirebaseInstanceId.Instance;
            }

            var url = "";
            if (Intent.Extras != null)
            {
                if (string.IsNullOrWhiteSpace(Intent.GetStringExtra("gvurl")) && !string.IsNullOrWhiteSpace(Intent.DataString))
                {
                    url = Intent.DataString;
                }
                else
                {
                    url = "https://www.dalvaren.example/" + Intent.GetStringExtra("gvurl");
                }
            }
            else if (Intent.Data != null)
            {
                url = Intent.Data.ToString();
            }

            App app;
            if (url.Length > 0)
            {
                app = new App(url);
            }
            else
            {
                app = new App(null);
            }

            if (instanceID != null)
            {
                App.ViewModel.PushToken = instanceID.Token;
            }

            LoadApplication(app);
        }

        public override void OnBackPressed()
        {
            var webview = App.ViewModel.Webview;
            if (webview == null)
            {
                base.OnBackPressed();
                return;
            }
            if (webview.CanGoBack)
            {
                webview.GoBack();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    System.Console.WriteLine(GoogleApiAvailability.Instance.GetErrorString(resultCode));
                else
                {
                    System.Console.WriteLine("Sorry, this device is not supported");
                    Finish();
                }
                return false;
            }
            else
            {
                System.Console.WriteLine("Google Play Services is available.");
                return true;
            }
        }

        public void ShowContacts()
        {
            Log.Info(TAG, "Show contacts button pressed. Checking permissions.");

            // Check if permission is already available.
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadContacts)
                != AndroidPermission.Granted)
            {
                Log.Info(TAG, "Contact permissions has NOT been granted. Requesting permissions.");
                RequestContactPermissions();

            }
            else
            {
                // Contact permissions have been granted.
                Log.Info(TAG, "Contact permissions have already been granted. Displaying contact details.");
            }
        }

        public void RequestContactPermissions()
        {
            ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.ReadContacts }, REQUEST_CONTACTS);

        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] AndroidPermission[] grantResults)
        {
            if (requestCode == REQUEST_CONTACTS)
            {
                // Received permission result for contact permission.
                Log.Info(TAG, "Received response for contact permissions request.");

                AddressBook.PermissionResolved();
            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }
    }
}
