/*
 * Mobile sign-up view model: it presets country and user agent on the shared fields, and every
 * attempt it builds sends that same object.
 */
using Dalvaren.AppCommon.API;
using Dalvaren.Shared.JSON;
using Xamarin.Forms;

namespace Dalvaren.MobileApp.ViewModels {
    public class SignupVM : AppCommon.ViewModels.SignupVM {
        private AppCommon.ViewModels.MainVM _mainVM;
        public SignupVM(AppCommon.ViewModels.MainVM main, Page pg) : base(main, pg) {
            _mainVM     = main;
            fields.Country = "ZZ";
            // No version here, e.g. "GVApp-Android", unlike the API helper's user agent.
            fields.UA   = $"GVApp-{Device.RuntimePlatform}";
        }

        protected override AppCommon.Model.SignupAttempt CreateSignupAttempt() {
            return new MobileApp.Model.SignupAttempt(fields) {
                AdTracker    = DependencyService.Get<IAdTracker>(),
                ErrorHelper  = _mainVM.ErrorHelper
            };
        }

        protected override AppCommon.Model.SSOSignupAttempt CreateSSOSignupAttempt(SSOJSON.Providers provider) {
            // The SSO attempt gets no ad tracker or error helper here.
            return new MobileApp.Model.SSOSignupAttempt(provider, fields);
        }
    }
}
