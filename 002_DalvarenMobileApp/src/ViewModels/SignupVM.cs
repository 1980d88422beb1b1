using Dalvaren.AppCommon.API;
using Dalvaren.Shared.JSON;
using Xamarin.Forms;

namespace Dalvaren.MobileApp.ViewModels {
    public class SignupVM : AppCommon.ViewModels.SignupVM {
        private AppCommon.ViewModels.MainVM _mainVM;
        public SignupVM(AppCommon.ViewModels.MainVM vm, Page pg) : base(vm, pg) {
            _mainVM     = vm;
            this.vm.Country = "ZZ";
            this.vm.UA  = $"GVApp-{Device.RuntimePlatform}";
        }

        protected override AppCommon.Model.SignupAttempt CreateSignupAttempt() {
            var sa = new MobileApp.Model.SignupAttempt(vm) {
                AdTracker    = DependencyService.Get<IAdTracker>(),
                ErrorHelper  = _mainVM.ErrorHelper
            };
            return sa;
        }

        protected override AppCommon.Model.SSOSignupAttempt CreateSSOSignupAttempt(SSOJSON.Providers provider) {
            return new MobileApp.Model.SSOSignupAttempt(provider, vm);
        }
    }
}
