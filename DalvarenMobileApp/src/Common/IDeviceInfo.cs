/*
 * Contract for a platform service that describes the device as one string.
 */
namespace Dalvaren.MobileApp.Common
{
    public interface IDeviceInfo
    {
        string GetDeviceInfo();
    }
}
