/*
 * Holds the application identifier string as a compile-time constant.
 */
namespace Dalvaren.MobileApp.Common {
    public class Constants {
        public const string AppName  = "com.dalvaren.mobileapp";
    }
}
