/*
 * Login page that binds a LoginVM and opens GVWeb when the view model raises Succeeded, or on
 * appearing when App.ViewModel.LoginUrl already matches. Back presses are swallowed; sign-up fades
 * out and replaces the main page.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvaren.MobileApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login
    {
        ViewModels.LoginVM vm;
        
        public Login ()
		{
            InitializeComponent ();

            vm = new ViewModels.LoginVM(null);
            // Subscribed before binding, so a success raised by CheckLogin in OnAppearing reaches
            // Proceed.
            vm.Succeeded += Vm_Succeeded;
            this.BindingContext = vm;
        }

        void Vm_Succeeded(object sender, EventArgs e)
		{
            Proceed();
		}

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            vm.CheckLogin();

            await Application.Current.MainPage.FadeTo(1, 250);

            if (string.IsNullOrWhiteSpace(App.ViewModel.LoginUrl)) return;
            // A LoginUrl containing "view" or "user/ssl" skips the form entirely.
            if (App.ViewModel.LoginUrl.Contains("view") || App.ViewModel.LoginUrl.Contains("user/ssl")) Proceed();
        }

        void Proceed()
		{
            App.ViewModel.GoToPage(new GVWeb());
		}

		protected override bool OnBackButtonPressed()
		{
            // Returning true consumes the back press, so back does nothing here.
            return true;
		}

		async void ShowSignUp(object sender, EventArgs e)
		{
            await Application.Current.MainPage.FadeTo(0, 250);
            Application.Current.MainPage = new SignUp();
            // SignUp starts fully transparent after replacing the faded page.
            Application.Current.MainPage.Opacity = 0;
        }

        void ShowForgotPassword(object sender, System.EventArgs e)
		{
            Navigation.PushModalAsync(new ForgotPassword());
		}
    }
}
