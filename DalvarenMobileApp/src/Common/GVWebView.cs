using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Dalvaren.MobileApp.Common.Download;
using Dalvaren.MobileApp.Pages;
using Dalvaren.Shared;
using Uri = System.Uri;

namespace Dalvaren.MobileApp.Common {
    public class GVWebView : WebView {
        /// <summary>
        /// Receives strings from InvokeAction and feeds them to the same command parser that
        /// intercepted URLs use.
        /// </summary>
        private Action<string> CSAction;
        /// <summary>
        /// When set by RegisterAction, Eval sends script here instead of to the base WebView;
        /// Cleanup clears it.
        /// </summary>
        private Action<string> JSAction;
        /// <summary>
        /// Backs Uri, which GoToUrl sets on iOS in place of Source.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create("Uri", typeof(string), typeof(GVWebView), default(string), BindingMode.OneWay);
        public event WebViewNavigatingHandler GVNavigating;
        public event WebViewNavigatedHandler GVNavigated;
        private int accountID;
        /// <summary>
        /// Copied onto each Downloader that _Download creates; change notification fires only when
        /// the value differs.
        /// </summary>
        public int AccountID {
            get { return accountID; }
            set {
                if (accountID == value) {
                    return;
                }
                accountID = value;
                OnPropertyChanged("AccountID");
            }
        }

        /// <summary>
        /// Uses an ordinal comparison, so a value differing only in case still counts as a change.
        /// </summary>
        public string Uri {
            get { return (string) GetValue(UriProperty); }
            set {
                if (string.Equals(Uri, value, StringComparison.Ordinal)) {
                    return;
                }
                SetValue(UriProperty, value);
                OnPropertyChanged("Uri");
            }
        }

        /// <summary>
        /// Both handlers are attached before the first GoToUrl, so the initial load already passes
        /// through the interception.
        /// </summary>
        public GVWebView() {
            Navigating += _StartNavigating;
            Navigated += _FinishedNavigating;

            CSAction = delegate (string data) {
                _CheckAndExecuteCommand(data);
            };

            // A signed-out viewer (a "view" or "user/ssl" link) has no stored AccountID to read.
            AccountID = App.ViewModel.IsLoggedIn() ? App.ViewModel.AccountID : 0;
            GoToUrl(App.ViewModel.LoginUrl);
        }

        #region Ajax Events

        /// <summary>
        /// Serializing the message as a JSON string literal keeps quotes or newlines in it from
        /// breaking the injected script.
        /// </summary>
        private void _ShowJSError(string msg) {
            Eval("throw new Error(" + JsonConvert.SerializeObject("App Error: " + msg) + ");");
        }

        #endregion

        #region Webview Nav Events

        private void _CheckAndExecuteCommand(WebNavigatingEventArgs e) {
            if (!e.Url.Contains("gvapp://")) {
                return;
            }
            e.Cancel = true;
            _CheckAndExecuteCommand(e.Url);
        }

        private void _CheckAndExecuteCommand(string url) {
            var command = url;
            var list    = new List<string>();

            try {
                var uri = new Uri(url);
                command = uri.Host;
                foreach (var s in uri.Segments) {
                    var str = s.Replace("/", "");
                    if (str.Length <= 0) {
                        continue;
                    }

                    // An argument that is the script's undefined or null becomes empty.
                    str = str == "undefined" || str == "null" ? "" : str;
                    list.Add(str);
                }

                _ProcessWebCommand(command, list.ToArray());
            }
            catch (Exception ex) {
                _ShowJSError(ex.ToString());
            }
        }
        #endregion

        #region Webview Commands

        /// <summary>
        /// Expects the URL and the extension. The completion callback passes success as a lowercase
        /// JavaScript boolean and the file path as a JSON string.
        /// </summary>
        private void _Download(string[] args) {
            if (args.Length < 2) {
                Eval("window.alert('Incorrect Download Arguments');");
                return;
            }

            var dl = new Downloader {
                AccountID = AccountID
            };

            dl.OnDownloaded += (sender, dea) => {
                Eval(string.Format("nativeAppDownloadComplete({0}, {1});", 
                    dea.Success.ToString().ToLower(),
                    JsonConvert.SerializeObject(dea.FilePath))
                );
            };

            var url    = args[0];
            string ext = null;
            if (args.Length > 1) {
                ext = args[1];
            }
            dl.Download(url, ext);
        }

        /// <summary>
        /// Returns null off iOS; the string concatenation in _ProcessWebCommand then sends
        /// setDeviceModel('').
        /// </summary>
        private string _GetDevice() {
            if (Device.RuntimePlatform != Device.iOS) {
                return null;
            }
            return DependencyService.Get<IDeviceInfo>().GetDeviceInfo();
        }

        #pragma warning disable 1998
        /// <summary>
        /// On any failure the page still gets importFromPhone(null), so its import flow can finish,
        /// followed by an error alert showing the exception message.
        /// </summary>
        private async Task _ImportContacts() {
            try {
                var json = JsonConvert.SerializeObject(await DependencyService.Get<IAddressBook>().GetContacts());
                Eval("importFromPhone(" + json + ")");
            } catch (Exception ex) {
                Eval("importFromPhone(null)");
                Eval("Dalvaren.Utility.Alert.showDanger(" + JsonConvert.SerializeObject(ex.Message) + ")");
            }
        }
        #pragma warning restore 1998

        /// <summary>
        /// Replaces the whole main page with Login only after the view model's logout has
        /// completed.
        /// </summary>
        private async void _LogOut() {
            await App.ViewModel.LogOut();
            Application.Current.MainPage = new Login();
        }

        /// <summary>
        /// The path is required and the title defaults to "File"; completion is reported only after
        /// the launcher call returns.
        /// </summary>
        private async void _OpenFile(string[] args) {
            if (args.Length < 1) {
                Eval("window.alert('Incorrect OpenFile Arguments');");
                return;
            }

            var filepath = args[0];
            var title    = "File";
            if (args.Length > 1) {
                title = args[1];
            }

            await Launcher.OpenAsync(new OpenFileRequest(title, new ReadOnlyFile(filepath)));

            Eval("nativeAppOpenFileComplete(true);");
        }

        /// <summary>
        /// Needs exactly one argument, the URL, which opens in a new GVWeb page pushed through the
        /// view model's navigation.
        /// </summary>
        private void _OpenModal(string[] args) {
            if (args.Length != 1) {
                Eval("window.alert('not enough args');");
                return;
            }

            var url = args[0];
            App.ViewModel.GoToPage(new GVWeb(url));
        }

        /// <summary>
        /// Arguments are unescaped in place before dispatch, and command names match
        /// case-insensitively. importcontacts is started without being awaited.
        /// </summary>
        private void _ProcessWebCommand(string command, string[] args) {
            for (var i = 0; i < args.Length; i++) {
                args[i] = System.Uri.UnescapeDataString(args[i]);
            }

            switch (command.ToLower()) {
                case "devicemodel":
                    Eval("setDeviceModel('" + _GetDevice() + "');");
                    break;
                case "download":
                    _Download(args);
                    break;
                case "importcontacts":
                    _ImportContacts();
                    break;
                case "inapppurchase":
                    _StartInAppPurchase(args);
                    break;
                case "logout":
                    _LogOut();
                    break;
                case "openfile":
                    _OpenFile(args);
                    break;
                case "openmodal":
                    _OpenModal(args);
                    break;
                case "share":
                    _Share(args);
                    break;
                case "sharefile":
                    _ShareFile(args);
                    break;
                default:
                    _ShowJSError("Invalid Command: " + command);
                    break;
            }
        }

        /// <summary>
        /// Needs exactly title, text and URL. The completion event is triggered right after the
        /// share call is made, without waiting on it.
        /// </summary>
        private void _Share(string[] args) {
            if (!CrossShare.IsSupported) {
                Eval("window.alert('Sharing not supported on this platform');");
                return;
            }

            if (args.Length != 3) {
                Eval("window.alert('not enough args');");
                return;
            }

            var title = args[0];
            var text  = args[1];
            var url   = args[2];

            CrossShare.Current.Share(new ShareMessage {
                Title = title,
                Text  = text,
                Url   = url
            });

            Eval("$(window).trigger('mobileappshare.complete');");
        }

        /// <summary>
        /// The path is required, the title defaults to "File", and the content type is applied only
        /// when it is non-blank.
        /// </summary>
        private async void _ShareFile(string[] args) {
            if (args.Length < 1) {
                Eval("window.alert('Incorrect ShareFile Arguments');");
                return;
            }

            var filepath = args[0];
            var title    = "File";
            string type  = null;
            if (args.Length > 1) {
                title = args[1];
            }
            if (args.Length > 2) {
                type = args[2];
            }

            var file = new ShareFile(filepath);
            if (!string.IsNullOrWhiteSpace(type)) {
                file.ContentType = type;
            }

            await Share.RequestAsync(new ShareFileRequest(title, file));

            Eval("nativeAppShareFileComplete(true);");
        }

        /// <summary>
        /// Runs only on iOS with exactly an event ID and a product ID. The purchase result, message
        /// and purchase log are passed to window.FinishIAP.
        /// </summary>
        private async void _StartInAppPurchase(string[] args) {
            if (Device.RuntimePlatform == Device.iOS) {
                if (args.Length == 2) {
                    var eventID   = args[0];
                    var productID = args[1];

                    var r = await Common.InAppPurchases.PurchaseItem(eventID, productID);
                    
                    var success = r.Success ? "true" : "false";
                    Eval($"window.FinishIAP({success}, '{r.Message}', \"{Common.InAppPurchases.Log}\");");
                }
                else {
                    Eval("window.alert('not enough args');");
                }
            }
            else {
                Eval("window.alert('in app purchases only available for GVApp - iOS');");
            }
        }

        #endregion

        #region Event Repeaters

        /// <summary>
        /// Re-raises the base Navigated event as GVNavigated with the same sender and arguments.
        /// </summary>
        private void _FinishedNavigating(object sender, WebNavigatedEventArgs e) {
            GVNavigated(sender, e);
        }

        /// <summary>
        /// The check is case-insensitive, and the URL opens in the system launcher while the
        /// in-view load is cancelled.
        /// </summary>
        private static void _OpenExternalUrl(WebNavigatingEventArgs e) {
            if (e.Url.ToLower().Contains("gvtarget=blank")) {
                Xamarin.Essentials.Launcher.OpenAsync(new Uri(e.Url));
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The external-link and command checks run before GVNavigating, so subscribers already see
        /// Cancel set for intercepted URLs.
        /// </summary>
        private void _StartNavigating(object sender, WebNavigatingEventArgs e) {
            _OpenExternalUrl(e);
            _CheckAndExecuteCommand(e);
            GVNavigating(sender, e);
        }

        /// <summary>
        /// On iOS only the Uri property changes; elsewhere the string is assigned to Source.
        /// </summary>
        public void GoToUrl(string src) {
            if (Device.RuntimePlatform == Device.iOS) {
                Uri = src;
            }
            else {
                Source = src;
            }
        }

        /// <summary>
        /// After this, Eval falls back to the base WebView.
        /// </summary>
        public void Cleanup() {
            JSAction = null;
        }

        /// <summary>
        /// Declared with new, so a caller holding a plain WebView reference reaches base Eval and
        /// bypasses JSAction.
        /// </summary>
        public new void Eval(string code) {
            if (JSAction == null) {
                base.Eval(code);
            } else {
                JSAction(code);
            }
        }

        public void InvokeAction(string data) {
            if (CSAction == null || data == null) {
                return;
            }
            CSAction(data);
        }

        /// <summary>
        /// Holds a single callback; a later registration replaces the earlier one.
        /// </summary>
        public void RegisterAction(Action<string> callback) {
            JSAction = callback;
        }

        /// <summary>
        /// Lets outside code raise GVNavigated with this view as sender.
        /// </summary>
        public void FinishedNavigating(WebNavigatedEventArgs args) {
            GVNavigated(this, args);
        }

        /// <summary>
        /// Lets outside code raise GVNavigating with this view as sender.
        /// </summary>
        public void StartNavigating(WebNavigatingEventArgs args) {
            GVNavigating(this, args);
        }

        #endregion
    }

    #region EventArgs Classes

    /// <summary>
    /// Carries only the URL; GVNavigatedEventArgs below adds nothing to it.
    /// </summary>
    public class GVNavigationEventArgs : EventArgs {
        public string Url { get; set; }
    }

    public class GVNavigatedEventArgs : GVNavigationEventArgs { }

    #endregion
}
