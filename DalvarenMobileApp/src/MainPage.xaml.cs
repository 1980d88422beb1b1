/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from its XAML.
 */
using Xamarin.Forms;

namespace Dalvaren.MobileApp
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
