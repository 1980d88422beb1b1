using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Dalvaren.Tests
{
    /// <summary>The web view session, the web page's gvapp:// commands, log out.</summary>
    public class WebViewTests
    {
        /// <summary>
        /// Every page address is built by joining Base and a path, so the joins assume Base ends
        /// with a slash.
        /// </summary>
        static readonly string Base = Phone.Service.BaseUrl;

        [Fact]
        public void Session_HomeBarOffMobilePages_KeyRefreshedOnNavigation_BackThroughHistory()
        {
            using var phone = Phone.SignedIn();
            phone.See("[webview] user agent: Mozilla/5.0 (Linux; Android 6.0.1; Nexus 5 Build/M4B30Z)").See("GVApp-Android/7")
                .See("Button \"Dalvaren Home\"");

            // Opening a mobileweb page is expected to refresh the key and to hide the Home button.
            phone.Do($"open {Base}mobileweb/events").See($"WebView mobileweb {Base}mobileweb/events").See("POST /api/v1/mobile/refreshkey");
            Assert.DoesNotContain("Dalvaren Home", phone.Screen());

            // A page outside mobileweb shows the Home button again, and back returns to the
            // previous page in the history.
            phone.Do($"open {Base}event/5").See($"WebView mobileweb {Base}event/5").See("Button \"Dalvaren Home\"")
                .Do("back").See($"WebView mobileweb {Base}mobileweb/events");

            phone.Do($"open {Base}event/5").Do("tap Dalvaren Home").See("WebView mobileweb https://www.invitehost.example/mobileweb/");
        }

        [Fact]
        public void Relaunch_FetchesTheLoginAddress_AndBackWithNoHistoryLeavesTheApp()
        {
            using var phone = Phone.SignedIn();
            // A relaunch shows Loading and fetches the login address before the web view opens it.
            phone.Start();
            phone.See("[screen] Loading").See("POST /api/v1/mobile/getloginurl");
            Phone.SeeWebViewAtLoginAddress(phone);

            // With no history left, back closes the app.
            phone.Do("back").See("[device] the app was closed");
        }

        [Fact]
        public void SignInPages_ReturnToLogin_AndTheThirdWithinTheGuardLogsOut()
        {
            using var phone = Phone.SignedIn();
            // The sign-in and sign-out pages each send the app to Login and then back to the web
            // view, and within one second no logout must follow.
            phone.Do($"open {Base}user/sign-in").See("[screen] Login").See("[screen] GVWeb");
            phone.Do($"open {Base}user/signout").See("[screen] Login").See("[screen] GVWeb");
            Assert.False(phone.Device.Wait("mobile/logout", 1));

            // A third such page within the guard logs out. SpinUntil polls for up to five seconds
            // because the logged-in state may change only after the POST is seen.
            phone.Do($"open {Base}user/sign-in").See("POST /api/v1/mobile/logout");
            Assert.True(SpinWait.SpinUntil(() => !MobileApp.App.ViewModel.IsLoggedIn(), 5000));
            phone.Start();
            phone.See("[screen] Login");
            // After the relaunch, the web view must not come back within two seconds.
            Assert.False(phone.Device.Wait("[screen] GVWeb", 2));
        }

        [Fact]
        public void PageCommands_DownloadOpenShareModalAndTheirErrors()
        {
            using var phone = Phone.SignedIn();
            // Downloads land in the app's cache folder under the phone's Home directory.
            var downloads = Path.Combine(phone.Home, "cache", "com.dalvaren.mobileapp", "Downloads");
            // The export address is escaped so it travels as a single path segment of the gvapp
            // address.
            var export = Uri.EscapeDataString(Base + "user/export.ashx?type=guests");

            phone.Do("open gvapp://devicemodel").See("[webview] eval: setDeviceModel('');");
            phone.Do($"open gvapp://download/{export}/guests.csv").See($"nativeAppDownloadComplete(true, \"{downloads}/guests.csv\");");
            // Downloading the same name again adds " (1)" instead of overwriting the first file.
            phone.Do($"open gvapp://download/{export}/guests.csv").See($"nativeAppDownloadComplete(true, \"{downloads}/guests (1).csv\");");
            var file = Path.Combine(downloads, "guests.csv");
            Assert.StartsWith("AccountID,Email", File.ReadAllText(file));
            // With only one argument, the page gets an alert instead of a download.
            phone.Do("open gvapp://download/guests.csv").See("window.alert('Incorrect Download Arguments');");

            // The file size is read so the expected open and share lines match its byte count.
            var size = new FileInfo(file).Length;
            phone.Do($"open gvapp://openfile/{Uri.EscapeDataString(file)}/Guests")
                .See($"[device] open file \"Guests\": {file} ({size} bytes)").See("nativeAppOpenFileComplete(true);");
            // The MIME type is escaped (%2F for "/") so it stays one segment.
            phone.Do($"open gvapp://sharefile/{Uri.EscapeDataString(file)}/Guests/text%2Fcsv")
                .See($"[share] file \"Guests\": {file} ({size} bytes, text/csv)").See("nativeAppShareFileComplete(true);");
            // The title, text and url of a share are URL-decoded before they are shown.
            phone.Do("open gvapp://share/Party/Come%20along/https%3A%2F%2Fparty.example%2Fe%2F5")
                .See("[share] title: Party | text: Come along | url: https://party.example/e/5").See("mobileappshare.complete");

            phone.Do("open gvapp://inapppurchase/5/gold").See("window.alert('in app purchases only available for GVApp - iOS');");
            // An unknown command becomes an Error thrown in the page, naming the command.
            phone.Do("open gvapp://bogus/1").See("throw new Error(\"App Error: Invalid Command: bogus\");");

            // The modal opens the page, and back closes it and returns to the web view, after
            // which the modal page is no longer on screen.
            phone.Do($"open gvapp://openmodal/{Uri.EscapeDataString(Base + "mobileweb/guests")}").See($"WebView mobileweb {Base}mobileweb/guests")
                .Do("back").See("[screen] GVWeb");
            Assert.DoesNotContain("mobileweb/guests", phone.Screen());
        }

        [Fact]
        public void ImportContacts_DeniedGivesNullAndTheAlert_AllowedGivesEveryContact()
        {
            using var phone = Phone.SignedIn();
            // contacts.json in the phone's Home directory acts as the device's contacts: the first
            // has every field and the second has only a name and one email.
            File.WriteAllText(Path.Combine(phone.Home, "contacts.json"), @"[
                {""prefix"": ""Dr"", ""first"": ""Ann"", ""last"": ""Lee"", ""suffix"": ""Jr"", ""emails"": [""ann@example.com"", ""ann2@example.com"", ""ann3@example.com""],
                 ""phones"": [""555 0100"", ""555 0101""], ""address"": {""street"": ""1 Main St"", ""pobox"": ""PO 5"", ""city"": ""Springfield"", ""region"": ""IL"", ""postcode"": ""62701"", ""country"": ""US""}, ""company"": ""Acme""},
                {""first"": ""Bob"", ""last"": ""Ray"", ""emails"": [""bob@example.com""]}]");

            // Denying the permission gives the page null and a danger alert.
            phone.Do("open gvapp://importcontacts").See("[permission]").Do("answer Deny")
                .See("importFromPhone(null)").See("Dalvaren.Utility.Alert.showDanger(\"Permission Denied\")");

            // The first email and phone fill EmailAddress and PhoneNumber and the second email
            // fills EmailAddress2, while the third email and the second phone go to Extra; pobox,
            // region and postcode map to StreetAddress2, State and ZipCode.
            phone.Do("open gvapp://importcontacts").See("[permission]").Do("answer Allow")
                .See("\"EmailAddress\":\"ann@example.com\",\"LastName\":\"Lee\",\"FirstName\":\"Ann\"")
                .See("\"StreetAddress1\":\"1 Main St\",\"StreetAddress2\":\"PO 5\",\"City\":\"Springfield\",\"State\":\"IL\",\"ZipCode\":\"62701\",\"Country\":\"US\",\"PhoneNumber\":\"555 0100\",\"EmailAddress2\":\"ann2@example.com\",\"Company\":\"Acme\",\"Prefix\":\"Dr\",\"Suffix\":\"Jr\",\"Extra\":[\"ann3@example.com\",\"555 0101\"]")
                .See("\"EmailAddress\":\"bob@example.com\",\"LastName\":\"Ray\",\"FirstName\":\"Bob\"");

            phone.Do("open gvapp://importcontacts").See("importFromPhone([");
            // Searching only the output after the last "Allow" shows that a permission once
            // granted is not asked for again.
            Assert.DoesNotContain("[permission]", phone.Device.Output.Substring(phone.Device.Output.LastIndexOf("Allow")));
        }

        [Fact]
        public void LogOut_ReturnsToLoginAndStaysThereAfterANewLaunch()
        {
            using var phone = Phone.SignedIn();
            // Log out posts to the service and shows Login, and a new launch must stay there.
            phone.Do("open gvapp://logout").See("POST /api/v1/mobile/logout").See("[screen] Login");

            phone.Start();
            phone.See("[screen] Login");
            Assert.False(phone.Device.Wait("[screen] GVWeb", 2));
        }
    }
}
