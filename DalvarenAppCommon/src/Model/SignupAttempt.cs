/*
 * Account creation: the constructor checks the caller's sign-up fields, and Authenticate attaches
 * ad attribution when available, posts to mobile/signup and records the result in the Auth
 * properties so it can be saved like a login.
 */
using System;
using System.Threading.Tasks;
using Dalvaren.AppCommon.API;
using Dalvaren.Shared;
using Dalvaren.Shared.JSON;
using Dalvaren.Shared.Mobile;

namespace Dalvaren.AppCommon.Model
{
    public abstract class SignupAttempt : AuthAttempt, ISignupAttempt, ILoginAttempt
    {
        private readonly SignUpFieldsJSON fields;

        public SignupAttempt(SignUpFieldsJSON fields)
        {
            if (String.IsNullOrWhiteSpace(fields.Email))
                throw new AuthException("Email cannot be blank");

            if (String.IsNullOrWhiteSpace(fields.PW))
                throw new AuthException("Password cannot be blank");

            // The caller's object is kept, not copied, so the Language default and the AdData set
            // below also appear on it.
            this.fields = fields;

            if(fields.Language == null)
                fields.Language = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        public override async Task Authenticate(IApiHelper api)
        {
            if (api == null)
                throw new ArgumentNullException("api");
            
            // Null unless AdTracker and ErrorHelper were assigned, in which case fields.AdData is
            // left untouched.
            var ad = await GetAdData();
            if(ad != null)
            {
                fields.AdData = new AdDataJSON(ad.GetAdID(), ad.GetCampaignID());
            }

            const string URL = "mobile/signup";
            MobileReturnLogin resp = await api.PostAsync<MobileReturnLogin>(URL, fields);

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
