/*
 * Holds app-wide state on top of the shared main view model: the stored account ID, push token,
 * API client, API key, login URL and page navigation. The API key and login URL are fetched by
 * posts, and a thrown or unsuccessful post calls LogOut. Setting AccountID or PushToken starts
 * push-token registration, which posts only once both are present. A logout-attempt counter calls
 * LogOut after three quick attempts.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Dalvaren.AppCommon.ViewModels;
using Dalvaren.MobileApp.Common;
using Dalvaren.MobileApp.Pages;
using Dalvaren.Shared;

namespace Dalvaren.MobileApp.ViewModels {
    public class MainViewModel : MainVM {
        private int       _logoutAttempts;
        private bool      _possibleLogoutLoop;
        private string    _pushToken;
        public  int       EventID { get; set; }
        public  bool      NotWorking => !Working;
        public  bool      Working { get; set; }
        public  string    PushUrl { get; set; }
        public  Theme     Theme { get; internal set; }
        public  GVWebView Webview { get; set; }

        /// <summary>
        /// The API client is built from the configured URL with this model, and the error helper
        /// wraps that client.
        /// </summary>
        public MainViewModel(IDictionary<string, object> propDictionary) : base(propDictionary) {
            Api = new API.ApiHelper(Configuration.ApiUrl, this);
            ErrorHelper = new AppCommon.API.ErrorHelper(Api);
        }

        public override int AccountID {
            // Reads through the shared stored-property mechanism and casts the stored value to
            // int.
            get { return(int) GetStoredProperty("AccountID"); }
            set {
                // Registration starts without being awaited, so the setter returns before the post
                // completes.
                SetStoredProperty("AccountID", value);
                _RegisterTokenAsync();
            }
        }

        public string PushToken {
            get => _pushToken;
            set {
                _pushToken = value;
                _RegisterTokenAsync();
            }
        }

        /// <summary>
        /// The first call only sets the flag. Each later call starts a five-second timer that
        /// zeroes the count unless another attempt arrives in the meantime. Example: three calls
        /// within five seconds bring the count to 3, clear the flag and call LogOut. A gap longer
        /// than five seconds after the second call resets the count to 0.
        /// </summary>
        internal void IncrementLogoutAttempts() {
            _logoutAttempts++;
            if (!_possibleLogoutLoop) {
                _possibleLogoutLoop = true;
            }
            else {
                ResetLogoutAttempts(_logoutAttempts);
            }
            if (_logoutAttempts < 3) {
                return;
            }
            _possibleLogoutLoop = false;
            LogOut();
        }

        /// <summary>
        /// Comparing against the count captured at scheduling means only the newest pending timer
        /// can reset it.
        /// </summary>
        internal async Task ResetLogoutAttempts(int currentAttempt) {
            await Task.Delay(5000);
            if (currentAttempt != _logoutAttempts) {
                return;
            }
            _logoutAttempts = 0;
        }

        private async Task _GetApiKey() {
            var endpoint = "mobile/refreshkey";
            var json     = $"{{IDX:'{IDX}', AccountID: {AccountID}}}";
            // The key comes from the Message of the refresh response.
            ApiKey = (await _PostSuccessOrLogout(endpoint, json)).Message;
        }

        private async Task _GetLoginUrl() {
            var endpoint = "mobile/getloginurl";
            var json     = $"{{AccountID: {AccountID}}}";
            // A local-host prefix in the returned URL is rewritten to the public host prefix
            // before it is stored.
            LoginUrl = (await _PostSuccessOrLogout(endpoint, json)).Message.Replace("http://localhost/", "https://www.app-host.example/");
        }

        /// <summary>
        /// Returns the response, or the default BaseReturn if the post throws, so callers read
        /// Message in either case.
        /// </summary>
        private async Task<BaseReturn> _PostSuccessOrLogout(string endpoint, string json) {
            var res = new BaseReturn();

            try {
                res = await Api.PostAsync(endpoint, json);
            }
            catch (System.Exception) {
                LogOut();
            }
            if (!res.Success) {
                LogOut();
            }
            return res;
        }

        /// <summary>
        /// Reading AccountID goes through the stored-property cast, so an exception there also
        /// skips registration.
        /// </summary>
        private async Task _RegisterTokenAsync() {
            try {
                if (AccountID == 0 || string.IsNullOrEmpty(PushToken)) {
                    return;
                }
            }
            catch (System.Exception) {
                return;
            }
            var endpoint = "mobile/registerpushtoken";
            var json     = $"{{Token: '{PushToken}', AccountID: '{AccountID}'}}";
            await Api.PostAsync(endpoint, json);
        }

        public void GoBack() {
            if (Xamarin.Forms.Application.Current.MainPage == null) {
                return;
            }
            Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// The type check is exact, so a NavigationPage subclass as main page is replaced as well.
        /// Otherwise the new page is pushed onto the current navigation stack.
        /// </summary>
        public void GoToPage(ContentPage page) {
            if (Xamarin.Forms.Application.Current.MainPage == null ||
                Xamarin.Forms.Application.Current.MainPage.GetType() != typeof(NavigationPage)) {
                Xamarin.Forms.Application.Current.MainPage = new NavigationPage(page);
            }
            else {
                Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(page);
            }
        }

        /// <summary>
        /// Does nothing while logged out.
        /// </summary>
        public async Task RefreshApiKey() {
            if (!IsLoggedIn()) {
                return;
            }
            await _GetApiKey();
        }

        /// <summary>
        /// Does nothing when a login URL already exists or the user is logged out. Otherwise it
        /// refreshes the API key before requesting the login URL.
        /// </summary>
        public async Task RefreshLoginUrl() {
            if (!string.IsNullOrWhiteSpace(LoginUrl)) {
                return;
            }
            if (!IsLoggedIn()) {
                return;
            }
            await _GetApiKey();
            await _GetLoginUrl();
        }
    }
}
