using Android.App;
using Android.Content;
using Xamarin.Essentials;

namespace Dalvaren.MobileApp.Droid
{
    //For apple authentication urls need to be constructed in the form gvmobileappauth://callback
    [Activity(NoHistory = true, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    [IntentFilter(new[] { Intent.ActionView },
    Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
    DataScheme = "gvmobileappauth")]
    public class WebAuthenticationCallbackActivity : WebAuthenticatorCallbackActivity
    {
    }
}
