/*
 * Mobile SSO sign-up: like the login attempt, it points the shared static callback scheme and auth
 * URL at this app.
 */
using Dalvaren.AppCommon.Model;
using Dalvaren.Shared.JSON;

namespace Dalvaren.MobileApp.Model {
    internal class SSOSignupAttempt : AppCommon.Model.SSOSignupAttempt {
        public SSOSignupAttempt(SSOJSON.Providers provider, SignUpFieldsJSON fields) : base(provider, fields) {
            AuthAttemptSSO.CallbackUriScheme = "gvmobileappauth://";
            AuthAttemptSSO.InitialAuthUrl    = string.Format("{0}mobile/GetAuth?app=MobileApp&provider={1}", Configuration.ApiUrl, provider);
        }
    }
}
