/*
 * Startup page that picks the first real page. It refreshes the login address and opens the web
 * page for a signed-in user. If the login address contains "view" or "user/ssl", it opens the web
 * page too. Otherwise it goes to Login.
 */
namespace Dalvaren.MobileApp.Pages {
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Loading : ContentPage {
        public Loading() {
            InitializeComponent();
            BindingContext = App.ViewModel;
        }

        protected override async void OnAppearing() {
            base.OnAppearing();
            await VerifyLoggedIn();
        }

        protected override bool OnBackButtonPressed() {
            // Returning true swallows the back press, so the user cannot leave while the choice is
            // made.
            return true;
        }

        private static async Task VerifyLoggedIn() {
            try {
                await App.ViewModel.RefreshLoginUrl();
            }
            catch (System.Exception) {
                // A failed refresh still ends on a page: the checks below pick one, and the web
                // view fetches a missing login address itself.
            }

            // The sign-in check comes first, so a signed-in user reaches the web page whatever the
            // login address holds.
            if (GoToWebIfSignedIn()) {
                return;
            }

            if (GoToWebForViewerOrSSL()) {
                return;
            }
            
            App.ViewModel.GoToPage(new Login());
        }

        static bool GoToWebForViewerOrSSL() {
            if (string.IsNullOrWhiteSpace(App.ViewModel.LoginUrl)) {
                return false;
            }
            
            // A login address containing "user/ssl" opens the web root even for a user who is not
            // logged in.
            if (!App.ViewModel.LoginUrl.Contains("view") && !App.ViewModel.LoginUrl.Contains("user/ssl")) {
                return false;
            }
            
            GoToWebRoot();
            return true;
        }

        static void GoToWebRoot() {
            App.ViewModel.GoToPage(new GVWeb());
        }

        static bool GoToWebIfSignedIn() {
            if (!App.ViewModel.IsLoggedIn()) {
                return false;
            }
            
            GoToWebRoot();
            return true;
        }
    }
}
