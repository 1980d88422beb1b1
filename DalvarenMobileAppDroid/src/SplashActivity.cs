/*
 * Launcher splash activity that forwards at once to MainActivity, carrying over any link data and
 * extras. It also receives matching http and https links under "/user", and NoHistory keeps it off
 * the back stack.
 */
namespace Dalvaren.MobileApp.Droid
{
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;

    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true)]
    [IntentFilterAttribute(new[] { Intent.ActionView },
    Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
    DataSchemes = new[] { "http", "https" },
    DataHosts = new[] { "*dalvaren.example", "*dalvarentesting.example" },
    DataPathPrefixes = new[] { "/user" })]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var intent = new Intent(this, typeof(MainActivity));
            if (Intent.Data != null) {
                intent.SetData(Intent.Data);
            }
            if (Intent.Extras != null) {
                // This PutExtras overload copies every extra of the launching intent in one call.
                intent.PutExtras(Intent);
            }
            StartActivity(intent);
        }
    }
}
