/*
 * Email-and-password sign-in: the constructor rejects blank credentials and records them with the
 * current UI language, and Authenticate posts them to mobile/login and copies the outcome into the
 * inherited Auth properties.
 */
using System;
using System.Threading.Tasks;
using Dalvaren.AppCommon.API;
using Dalvaren.Shared;
using Dalvaren.Shared.JSON;
using Dalvaren.Shared.Mobile;

namespace Dalvaren.AppCommon.Model
{
    public abstract class LoginAttempt : AuthAttempt
    {
        private readonly SignUpFieldsJSON fields = new SignUpFieldsJSON();

        public LoginAttempt(string email, string password)
        {
            if (String.IsNullOrWhiteSpace(email))
                throw new AuthException("Email cannot be blank");

            if (String.IsNullOrWhiteSpace(password))
                throw new AuthException("Password cannot be blank");

            fields.Email = email;
            fields.PW = password;
            // Two-letter ISO code of the UI culture, for example "en" for en-US.
            fields.Language = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        public override async Task Authenticate(IApiHelper api)
        {
            if (api == null)
                throw new ArgumentNullException("api");

            const string URL = "mobile/login";
            MobileReturnLogin resp = await api.PostAsync<MobileReturnLogin>(URL, fields);

            // Set only after a response arrives; if PostAsync throws, the exception reaches the
            // caller and every Auth property keeps its previous value.
            this.AuthAttempted = true;
            if (resp.Success)
            {
                this.AuthSucceeded = true;
                this.AuthResponse = resp;
            }
            else
            {
                this.AuthError = resp.Message;
            }
            
        }
    }
}
