using Xamarin.Forms;

namespace Dalvaren.MobileApp
{
    public static class Configuration
    {
        /// <summary>
        /// Sent in the User-Agent header by ApiHelper.
        /// </summary>
        public const int AppVersion = 7;

        public const string BaseUrl = "https://www.invites.example/";
        /// <summary>
        /// Endpoints such as "mobile/processiap" are appended directly, so this must keep its
        /// trailing slash.
        /// </summary>
        public const string ApiUrl = "https://www.invites.example/api/v1/";
    }
}
