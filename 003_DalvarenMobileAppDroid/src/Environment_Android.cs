using Android.App;
using Android.Graphics;
using Android.Widget;
using Dalvaren.MobileApp.Common;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AndroidColor = Android.Graphics.Color;
using Colors = Xamarin.Forms.Color;
using Resources = Android.Content.Res.Resources;

[assembly: Dependency(typeof(Dalvaren.MobileApp.Droid.Environment_Android))]

namespace Dalvaren.MobileApp.Droid
{
    public class Environment_Android : IEnvironment
    {
        public Task<Theme> GetOperatingSystemThemeAsync()
            => Task.FromResult(GetOperatingSystemTheme());

        public Theme GetOperatingSystemTheme()
        {
            if ((int)Android.OS.Build.VERSION.SdkInt >= 8)
            {
                switch (Xamarin.Forms.Application.Current.RequestedTheme)
                {
                    case OSAppTheme.Light:
                        return Theme.Light;
                    case OSAppTheme.Dark:
                        return Theme.Dark;
                    case OSAppTheme.Unspecified:
                        return Theme.Light;
                }
            }
            return Theme.Light;
        }
    }
}
