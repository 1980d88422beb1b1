/*
 * Sets the static callback scheme and start URL on AuthAttemptSSO, so each new attempt overwrites
 * them for every attempt.
 */
using Dalvaren.AppCommon.Model;
using Dalvaren.Shared.JSON;

namespace Dalvaren.MobileApp.Model {
    public class SSOLoginAttempt : AppCommon.Model.SSOLoginAttempt {
        public SSOLoginAttempt(SSOJSON.Providers provider) : base(provider) {
            AuthAttemptSSO.CallbackUriScheme = "gvmobileappauth://";
            AuthAttemptSSO.InitialAuthUrl    = string.Format("{0}mobile/GetAuth?app=MobileApp&provider={1}", Configuration.ApiUrl, provider);
        }
    }
}
