/*
 * Reports the OS light/dark theme to shared code through Xamarin.Forms DependencyService by
 * mapping Application.Current.RequestedTheme onto Theme, with Light for Unspecified or any
 * unmatched value. The async variant wraps the synchronous result in an already-completed task.
 */
using Android.App;
using Dalvaren.MobileApp.Common;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(Dalvaren.MobileApp.Droid.Environment_Android))]

namespace Dalvaren.MobileApp.Droid
{
    public class Environment_Android : IEnvironment
    {
        public Task<Theme> GetOperatingSystemThemeAsync()
            => Task.FromResult(GetOperatingSystemTheme());

        public Theme GetOperatingSystemTheme()
        {
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Froyo)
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
