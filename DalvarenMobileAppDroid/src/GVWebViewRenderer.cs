/*
 * Android renderer registered for GVWebView through ExportRenderer. When detached from an old
 * element it calls that element's Cleanup. When attached to a new one it sets the native WebView's
 * user agent to a fixed browser string ending in "GVApp-Android/" plus Configuration.AppVersion.
 */
using Dalvaren.MobileApp.Common;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(GVWebView), typeof(Dalvaren.MobileApp.Droid.GVWebViewRenderer))]

namespace Dalvaren.MobileApp.Droid
{
    public class GVWebViewRenderer : WebViewRenderer
    {
        public GVWebViewRenderer(Context context) : base(context)
        {
            _context = context;
        }

        Context _context;


        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                var gvwebview = (GVWebView)e.OldElement;
                gvwebview.Cleanup();
            }

            if (e.NewElement != null)
            {
                // Runs after base.OnElementChanged, which has already created the native Control
                // whose settings are changed here.
                Control.Settings.UserAgentString = "Mozilla/5.0 (Linux; Android 6.0.1; Nexus 5 Build/M4B30Z) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/58.0.3029.83 Mobile Safari/537.36 GVApp-Android/" + Configuration.AppVersion;               
            }
        }
    }
}
