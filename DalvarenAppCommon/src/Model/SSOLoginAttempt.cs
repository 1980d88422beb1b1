/*
 * Exchanges a third-party provider token for an app login. LoginWithToken posts the token, the
 * provider and the UI language to mobile/loginSSO and records the outcome on the inherited attempt
 * state. The API helper throws on transport or HTTP errors, so AuthAttempted is set only after a
 * parsed response arrives.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Dalvaren.AppCommon.API;
using Dalvaren.Shared;
using Dalvaren.Shared.JSON;
using Dalvaren.Shared.Mobile;

namespace Dalvaren.AppCommon.Model
{
    public abstract class SSOLoginAttempt : AuthAttemptSSO
    {
        protected SSOLoginAttempt(SSOJSON.Providers provider)
            : base(provider)
        {
        }

        /// <summary>
        /// Exchanges the provider token for an app login, using the same result fields as the email
        /// login.
        /// </summary>
        protected override async Task LoginWithToken(string token)
        {
            const string URL = "mobile/loginSSO";

            SSOJSON req = new SSOJSON()
            {
                IdToken = token,
                Provider = this.Provider,
                Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            };

            MobileReturnLogin resp = await api.PostAsync<MobileReturnLogin>(URL, req);

            this.AuthAttempted = true;
            if (resp.Success)
            {
                this.AuthSucceeded = true;
                this.AuthResponse = resp;
            }
            else
            {
                // On failure AuthSucceeded stays false and AuthResponse is left unchanged.
                this.AuthError = resp.Message;
            }
        }
    }
}
