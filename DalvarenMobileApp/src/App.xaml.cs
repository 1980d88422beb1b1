/*
 * Sets up the app: it builds one shared MainViewModel from the app's persisted properties, merges
 * a light or dark theme dictionary and shows a loading page. On start and resume the theme is
 * re-read from the operating system. On resume it also asks any open web view to revalidate,
 * checks a pending browser sign-in and may open the web page when a login URL is set.
 */
using System.Linq;
using Dalvaren.AppCommon.Model;
using Dalvaren.MobileApp.ViewModels;
using Dalvaren.MobileApp.Common;
using Dalvaren.MobileApp.Pages;
using Dalvaren.MobileApp.Themes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvaren.MobileApp
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
	{

		/// <summary>
		/// Shared by every method here and created at most once by _BuildViewModel.
		/// </summary>
		public static MainViewModel ViewModel;

		public App(string url = null)
        {
            // A passed URL needs the view model to exist before it is stored, so it is built here
            // and the later build in _StartApp does nothing.
            if(url != null)
            {
                _BuildViewModel();
                ViewModel.LoginUrl = url;
            }

            _StartApp();
        }

        protected override void OnStart()
        {
            base.OnStart();
            _SetTheme();
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
            base.OnResume();
            _SetTheme();
            _TriggerWebViewAPIKeyRefresh();
            // Returning without finishing a browser sign-in cancels that attempt.
            AuthAttemptSSO.CheckStatus();

            if(string.IsNullOrWhiteSpace(ViewModel.LoginUrl))
            {
                return;
            }

            // A NavigationPage as main page skips the redirect below.
            if(MainPage.GetType() == typeof(NavigationPage))
            {
                return;
            }

            // Only URLs containing "view" or "user/ssl" open the web page, e.g. ".../user/ssl/x".
            if(ViewModel.LoginUrl.Contains("view") || ViewModel.LoginUrl.Contains("user/ssl"))
            {
                ViewModel.GoToPage(new GVWeb());

            }
        }


        static void _BuildViewModel()
        {
            if(ViewModel == null)
            {
                ViewModel = new MainViewModel(Application.Current.Properties);
            }
        }

        void _LoadStyle()
        {
            var dict = Current.Resources.MergedDictionaries;
            if(dict != null)
            {
                // Clearing first leaves one theme merged, so a switch replaces the old theme
                // rather than stacking on it.
                dict.Clear();

                switch (ViewModel.Theme)
                {
                    case Theme.Light:
                    // Any value other than Dark falls back to DefaultTheme.
                    default:
                        dict.Add(new DefaultTheme());
                        break;
                    case Theme.Dark:
                        dict.Add(new DarkTheme());
                        break;
                }
            }
        }

        void _SetTheme()
        {
            var env = DependencyService.Get<IEnvironment>();

            //Set OS Theme
            ViewModel.Theme = env.GetOperatingSystemTheme();

            //Set App Wide Styles
            _LoadStyle();
        }

        void _StartApp()
        {
            InitializeComponent();
            _BuildViewModel();
            _LoadStyle();
            MainPage = new Loading();
        }

        void _TriggerWebViewAPIKeyRefresh()
        {
            // These checks let resume run before any web view exists.
            if(ViewModel != null)
            {
                if(ViewModel.Webview != null)
                {
                    ViewModel.Webview.Eval($"Dalvaren.Utility.revalidateIDX();");
                }
            }
        }
    }
}
