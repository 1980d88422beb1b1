using Xamarin.Forms;

namespace Dalvaren.MobileApp
{
    public static class Configuration
    {
        /// <summary>
        /// Sent in the User-Agent header by ApiHelper.
        /// </summary>
        public const int AppVersion = 7;

        /// <summary>
        /// The environment variable DALVAREN_BASE_URL, when set, points the app at another host.
        /// </summary>
        public static readonly string BaseUrl = System.Environment.GetEnvironmentVariable("DALVAREN_BASE_URL") ?? "https://www.invites.example/";
        /// <summary>
        /// Endpoints such as "mobile/processiap" are appended directly, so this must keep its
        /// trailing slash.
        /// </summary>
        public static string ApiUrl => BaseUrl + "api/v1/";
    }
}
