/*
 * Hosts the app's web view, bound to the shared view model, and reacts to its navigation events:
 * sign-in or sign-out addresses send the app back to the login page, other addresses decide
 * whether the bottom button bar is shown. Only the first few page loads hide the view behind a
 * loading label and fade it in; the loads counter ends this. On each appearance the page refreshes
 * the login address, then opens any pending push address once.
 */
namespace Dalvaren.MobileApp.Pages {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GVWeb {
        /// <summary>
        /// Rises only in the Navigated handler and stops once it reaches maxLoads.
        /// </summary>
        int loads = 0;
        string currentURL;
        /// <summary>
        /// On iOS only the first load shows the loading label; elsewhere the first two do.
        /// </summary>
        int maxLoads => Device.RuntimePlatform == Device.iOS ? 1 : 2;

        public GVWeb() {
            InitializeComponent();
            
            BindingContext = App.ViewModel;
            // Only this constructor hands the web view to the view model.
            App.ViewModel.Webview = mobileweb;
        }

        public GVWeb(string src) {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = App.ViewModel;
            mobileweb.GoToUrl(src);
        }

        protected async override void OnAppearing() {
            base.OnAppearing();

            await App.ViewModel.RefreshLoginUrl();

            var push = App.ViewModel.PushUrl;
            if (push != null) {
                // Cleared before navigating, so a later appearance does not open the same push
                // address again.
                App.ViewModel.PushUrl = null;
                mobileweb.GoToUrl(push);
            }
        }

        private async void mobileweb_Navigating(object sender, WebNavigatingEventArgs e) {
            currentURL = e.Url;

            // Replaces the whole main page with Login and skips the layout, indicator and key
            // refresh below.
            if(ShouldLogOut(e.Url)) { 
                return;
            }

            HandleBackButtonVisibility(e);
            HandleLoadingIndicator();
            await App.ViewModel.RefreshApiKey();
        }

        private bool ShouldLogOut(string url) {
            if (!url.Contains("sign-in") && !url.Contains("signout")) {
                return false;
            }

            App.ViewModel.IncrementLogoutAttempts();
            Application.Current.MainPage = new Login();
            return true;
        }

        private void HandleBackButtonVisibility(WebNavigatingEventArgs e) {
            // The rows are rebuilt on every navigation, so clearing them first keeps rows from
            // piling up.
            webGrid.RowDefinitions.Clear();
            // Pages under mobileweb/ get one row for the web view and no button bar. Other pages
            // get a 60-unit second row that holds the bar.
            if (e.Url.Contains("mobileweb/")) {
                webGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                Grid.SetRow(mobileweb, 0);
                Grid.SetRowSpan(mobileweb, 2);
                buttonBar.IsVisible = false;
            } else {
                webGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                webGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
                Grid.SetRow(buttonBar, 1);
                Grid.SetRow(mobileweb, 0);
                Grid.SetRowSpan(mobileweb, 1);
                buttonBar.IsVisible = true;
            }
        }

        private void HandleLoadingIndicator() {
            if (loads >= maxLoads) {
                return;
            }

            LoadingLabel.IsVisible = true;
            mobileweb.IsVisible = false;
        }

        private void mobileweb_Navigated(object sender, WebNavigatedEventArgs args) {
            // Navigating reads loads before this increment. With maxLoads at 2, the third
            // navigation shows no label and no 500 ms fade.
            if (loads < maxLoads) {
                LoadingLabel.IsVisible = false;
                mobileweb.IsVisible = true;
                mobileweb.Opacity = 0;
                mobileweb.FadeTo(1, 500, Easing.CubicIn);
                loads++;
            }
        }

        void BackButton_Clicked(object sender, EventArgs e) {
            var url = "https://www.invitehost.example/mobileweb/";
            // Sets the root address as the login address, then opens a fresh page.
            App.ViewModel.LoginUrl = url;
            App.ViewModel.GoToPage (new GVWeb());
        }
    }
}
