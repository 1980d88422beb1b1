/*
 * Signs up a new user through a single sign-on provider. The constructor keeps the signup fields
 * and fills in the UI language if it is missing; LoginWithToken adds the provider's ID token and
 * any ad data to those fields, posts them to mobile/signupSSO and records the result on the
 * attempt.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Dalvaren.Shared;
using Dalvaren.Shared.JSON;
using Dalvaren.Shared.Mobile;

namespace Dalvaren.AppCommon.Model
{
    public abstract class SSOSignupAttempt : AuthAttemptSSO, ISignupAttempt, ILoginAttempt
    {
        SignUpFieldsJSON fields;

        protected SSOSignupAttempt(SSOJSON.Providers provider, SignUpFieldsJSON fields) : base(provider)
        {
            this.fields = fields;

            // The current language ID may have been assigned by the caller.
            // If not, get the 2-character ISO code for the current language.
            if (fields.Language == null)
                fields.Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        protected override async Task LoginWithToken(string token)
        {
            var endpoint = "mobile/signupSSO";
            var sso = new SSOJSON();
            sso.IdToken = token;
            sso.Provider = Provider;
            fields.SSO = sso;

            // Ad data is optional; when GetAdData returns null, the fields are sent without new ad
            // data.
            var adData = await GetAdData();
            if (adData != null)
                fields.AdData = new AdDataJSON(adData.GetAdID(), adData.GetCampaignID());

            // A failed HTTP call throws out of PostAsync, so AuthAttempted is not set here; only a
            // reply that arrives, successful or not, marks the attempt.
            var response = await api.PostAsync<MobileReturnLogin>(endpoint, fields);
            AuthAttempted = true;
            if (response.Success)
            {
                AuthSucceeded = true;
                AuthResponse = response;
            }
            else
            {
                AuthError = response.Message;
            }
        }
    }
}
