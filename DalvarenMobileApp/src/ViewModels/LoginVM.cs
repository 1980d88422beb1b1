/*
 * Adapts the shared login view model to this app. The factory overrides return this app's
 * login-attempt types. The constructor falls back to App.ViewModel when no main view model is
 * given.
 */
using Dalvaren.AppCommon.Model;
using Dalvaren.Shared.JSON;

namespace Dalvaren.MobileApp.ViewModels {
    public class LoginVM : AppCommon.ViewModels.LoginVM {
        public LoginVM(MainViewModel main = null) : base(main) {
            if (main == null) {
                main = App.ViewModel;
            }
            MainVM = main;
        }

        protected override LoginAttempt CreateLoginAttempt() {
            return new Model.LoginAttempt(Email, Password);
        }

        protected override SSOLoginAttempt CreateSSOLoginAttempt(SSOJSON.Providers provider) {
            return new Model.SSOLoginAttempt(provider);
        }
    }
}
