/*
 * Code-behind for a modal page that sends the entered email to the account API and shows the
 * returned message in an alert.
 */
using System;
using Dalvaren.MobileApp.API;
using Dalvaren.Shared;
using Dalvaren.MobileApp.Resources;
using Xamarin.Forms;

namespace Dalvaren.MobileApp.Pages
{
	public partial class ForgotPassword : ContentPage
	{
		public ForgotPassword()
		{
			InitializeComponent();
			// Binds to the static App.ViewModel rather than to a page-specific model.
			BindingContext = App.ViewModel;
		}

		private async void ClosePage(object sender, EventArgs e)
		{
			await Navigation.PopModalAsync();
		}

		private async void btnSubmit_Clicked(object sender, EventArgs e)
		{
			// Both outcomes show the returned Message, only the alert title depends on Success,
			// and the page stays open either way.
			BaseReturn submitResult = await Account.ForgotPassAsync(txtEmail.Text);

			if (submitResult.Success)
			{
				await DisplayAlert("Success", submitResult.Message, "OK");
			}
			else
			{
				await DisplayAlert("Error", submitResult.Message, "OK");
			}
		}
	}
}
