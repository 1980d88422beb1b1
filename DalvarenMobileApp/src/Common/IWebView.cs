/*
 * Delegate types matching the Xamarin.Forms web view navigated and navigating event signatures.
 */
namespace Dalvaren.MobileApp.Common
{
    public delegate void WebViewNavigatedHandler(object sender, Xamarin.Forms.WebNavigatedEventArgs args);
    public delegate void WebViewNavigatingHandler(object sender, Xamarin.Forms.WebNavigatingEventArgs args);
}
