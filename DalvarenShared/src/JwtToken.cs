using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace Dalvaren.Shared
{
    /// <summary>
    /// The header and payload of a JSON Web Token, as its issuer signed them.
    /// </summary>
    public class JwtToken
    {
        public IDictionary<string, object> Header { get; set; }
        public IDictionary<string, object> Payload { get; set; }

        /// <summary>
        /// Reads the base64url JSON header and payload of "header.payload.signature"; null gives null.
        /// </summary>
        public static JwtToken Decode(string token)
        {
            if (token == null)
                return null;

            var parts = token.Split('.');
            if (parts.Length < 2)
                throw new FormatException("A JWT has a header, a payload and a signature");

            return new JwtToken
            {
                Header = _DecodePart(parts[0]),
                Payload = _DecodePart(parts[1])
            };
        }

        private static IDictionary<string, object> _DecodePart(string part)
        {
            string base64 = part.Replace('-', '+').Replace('_', '/');
            base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
            string json = Encoding.UTF8.GetString(Convert.FromBase64String(base64));
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
        }
    }
}
