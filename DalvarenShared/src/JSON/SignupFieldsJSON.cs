/*
 * Carries sign-up form input and checks it. Validate throws a plain Exception whose message is
 * text meant for the person signing up, at the first rule that fails, and returns normally
 * otherwise. SSOJSON names a sign-on provider and token, and GVTimeZoneJSON is a time zone option
 * under short JSON names.
 */
using System;

namespace Dalvaren.Shared.JSON
{
    public class SignUpFieldsJSON
    {
        public string AccountType;
        public AdDataJSON AdData;
        public string Country;
        public string DeviceID;
        public string Email;
        public string First;
        public string IdToken;
        public int? IndustryID;
        public string Language;
        public string Last;
        public bool? MarketingOptIn;
        public string PW;
        public string Phone;
        public string PhoneIP;
        public SSOJSON SSO;
        public bool TermsOptIn;
        public string UA;

        public void Validate()
        {
            // The rules run in order, so "N" fails here before the terms check is reached.
            if (AccountType == "N") throw new Exception("Please select either Personal or Professional");

            // Only type "B" needs a positive IndustryID and forbids SSO. Any other type, including
            // null, skips both checks.
            if (AccountType == "B")
            {
                if (!IndustryID.HasValue || IndustryID.Value <= 0) throw new Exception("Please select your industry");
                if (SSO != null) throw new Exception("Professional accounts cannot use Single Sign-on");
            }

            // This check applies to every account type that got this far.
            if (!(TermsOptIn)) throw new Exception("Must accept Dalvaren Terms and Conditions");
        }
    }

    public class SSOJSON : BaseJSON
    {
        public enum Providers
        {
            /// <summary>
            /// None is 0, so an SSOJSON deserialized without a Provider value ends up as None.
            /// </summary>
            None = 0,
            GOOGLE = 1,
            FACEBOOK = 2,
            APPLE = 3
        }

        public Providers Provider;
        public string IdToken;
        public string Language;
    }

    public class GVTimeZoneJSON : BaseJSON
    {
        [Newtonsoft.Json.JsonProperty("i")]
        public bool IsUS { get; set; }
        [Newtonsoft.Json.JsonProperty("n")]
        public string Name { get; set; }
        [Newtonsoft.Json.JsonProperty("v")]
        public string Value { get; set; }
    }
}
