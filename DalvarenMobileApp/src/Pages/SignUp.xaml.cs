/*
 * Code-behind for a sign-up page that binds to a SignupVM built from the shared app view model and
 * this page, and passes the personal and business button taps to it. When the view model raises
 * Succeeded, the app moves on to a GVWeb page.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Dalvaren.MobileApp.ViewModels;

namespace Dalvaren.MobileApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUp : ContentPage
    {
        private SignupVM vm = null;

        public SignUp()
        {
            InitializeComponent();
            vm = new SignupVM(App.ViewModel, this);
            vm.Succeeded += Vm_Succeeded;
            BindingContext = vm;
        }

        private void Vm_Succeeded(object sender, EventArgs e)
        {
            App.ViewModel.GoToPage(new GVWeb());
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The fade is not awaited, so the page can take input while it fades in.
            Application.Current.MainPage.FadeTo(1, 250);
        }

        async private void ClosePage(object sender, System.EventArgs e)
        {
            await Application.Current.MainPage.FadeTo(0, 250);
            // Swapping MainPage replaces the page outright and leaves no back navigation to this
            // one.
            Application.Current.MainPage = new Login();
            // The new Login page starts fully transparent.
            Application.Current.MainPage.Opacity = 0;
        }
        private void btnPersonal_Clicked(object sender, EventArgs e)
        {
            this.vm.clickPersonal();
        }

        private void btnProfessional_Clicked(object sender, EventArgs e)
        {
            this.vm.clickBusiness();
        }

        private void btnTOS_Clicked(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri("https://www.invitations.example/terms"));
        }
 
    }
}
