/*
 * Adapts the shared AppCommon ApiHelper to this app. The app GUID and API key come from a
 * MainViewModel and are read on each access, so a key newly set on the view model is used by the
 * next call.
 */
using Dalvaren.AppCommon;
using Dalvaren.MobileApp.ViewModels;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace Dalvaren.MobileApp.API
{
    public class ApiHelper : Dalvaren.AppCommon.API.ApiHelper
    {
        private MainViewModel _VM;

        public MainViewModel VM
        {
            get { return _VM; }
            set
            {
                _VM = value;
            }
        }
       
        public override string AppGuid => VM.AppGUID;

        public override string ApiKey => VM.ApiKey;

        public ApiHelper(string apiUrl, MainViewModel vm = null) : base(apiUrl)
        {
            if (vm == null)
            {
                vm = App.ViewModel;
            }

            VM = vm;

            // For example, on Android with AppVersion 7 this gives GVApp-Android/7.
            UserAgent = $"GVApp-{Device.RuntimePlatform}/{Configuration.AppVersion}";
        }
    }
}
