using System.Linq;
using Xunit;

namespace Dalvaren.Tests
{
    /// <summary>Push, deep links, theme, resume.</summary>
    public class DeviceTests
    {
        [Fact]
        public void Push_TokenRegisteredAndRenewed_MessageNotifiesAndOpensItsPage()
        {
            using var phone = Phone.SignedIn();
            var account = Phone.Service.Accounts.Last();
            phone.See("POST /api/v1/mobile/registerpushtoken");
            Assert.Contains(phone.Device.PushToken, account.PushTokens);

            // The token command issues a new push token, which the app posts again and the account
            // then holds.
            phone.Do("token").See("POST /api/v1/mobile/registerpushtoken");
            Assert.Contains(phone.Device.PushToken, account.PushTokens);

            // A push carries a title and a page path. The notification shows the app icon, and
            // tapping it opens that path under the web address.
            phone.Do("push \"New RSVP from Bob\" event/view/5").See($"[notification] Dalvaren: New RSVP from Bob (icon {MobileApp.Droid.Resource.Drawable.icon_gv_main})");
            phone.Do("notification").See("WebView mobileweb https://www.dalvaren.example/event/view/5");
        }

        [Fact]
        public void DeepLinks_ViewerAndLoginLinksOpenTheWebViewSignedOut_OtherLinksLeaveLogin()
        {
            // Each launch string gets a new phone. An ssl link and a gvurl path open the web view
            // without any sign-in.
            using (var phone = new Phone("https://www.dalvaren.example/user/ssl?idx=abc"))
                phone.See("WebView mobileweb https://www.dalvaren.example/user/ssl?idx=abc");

            using (var phone = new Phone("gvurl=event/view/7"))
                phone.See("WebView mobileweb https://www.dalvaren.example/event/view/7");

            using (var phone = new Phone("https://www.dalvaren.example/user/pricing"))
            {
                phone.See("[screen] Login");
                // A pricing link leaves the app on Login, and a 2-second wait confirms the GVWeb
                // screen never appears.
                Assert.False(phone.Device.Wait("[screen] GVWeb", 2));
            }
        }

        [Fact]
        public void Theme_FollowsThePhoneAtStartAndOnResume()
        {
            using var phone = new Phone();
            // The light background is #F7F7F7 and the dark one is #272727. A theme change on the
            // phone shows only after pause and resume.
            phone.See("[screen] Login, background #F7F7F7").Do("theme dark").Do("pause").Do("resume").See("[screen] Login, background #272727");

            phone.Start();
            // After the relaunch the app starts dark, because the phone is still set to dark.
            phone.See("[screen] Login, background #272727").Do("theme light").Do("pause").Do("resume").See("[screen] Login, background #F7F7F7");
        }

        [Fact]
        public void Resume_RevalidatesTheSessionInTheWebView()
        {
            using var phone = Phone.SignedIn();
            // Resuming while signed in makes the web view run revalidateIDX.
            phone.Do("pause").Do("resume").See("[webview] eval: Dalvaren.Utility.revalidateIDX();");
        }
    }
}
