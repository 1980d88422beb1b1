/*
 * Holds the token response of an Apple sign-in call, read from JSON whose snake_case members map
 * onto these fields. The error member lands in Err.
 */
using Newtonsoft.Json;

namespace Dalvaren.Shared.JSON.Auth.Apple
{
    public class Auth_Response : BaseJSON
    {
        [JsonProperty("id_token")]
        public string ID_Token;

        [JsonProperty("access_token")]
        public string Access_Token;

        [JsonProperty("refresh_token")]
        public string Refresh_Token;

        [JsonProperty("error")]
        public string Err;

        /// <summary>
        /// Passes Auth_Response as the type argument to the generic BaseJSON.FromJSON. The new
        /// modifier hides a same-named base member, so calls through this type get an Auth_Response
        /// back.
        /// </summary>
        public static new Auth_Response FromJSON(string json)
        {
            return BaseJSON.FromJSON<Auth_Response>(json);
        }
    }
}
