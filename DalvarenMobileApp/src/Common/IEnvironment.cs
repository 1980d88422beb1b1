/*
 * Contract for reading the operating system's light or dark theme, blocking or asynchronously.
 */
using System.Threading.Tasks;

namespace Dalvaren.MobileApp.Common
{
    public enum Theme
    {
        Light,
        Dark
    }

    public interface IEnvironment
    {
        Theme GetOperatingSystemTheme();

        Task<Theme> GetOperatingSystemThemeAsync();
    }
}
