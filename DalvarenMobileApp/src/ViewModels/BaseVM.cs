/*
 * Gives a model access to the shared main view model.
 */
namespace Dalvaren.MobileApp.ViewModels {
    public class BaseVM : BaseModel {
        public MainViewModel MainVM;
    }
}
