/*
 * View-model base that adds a MainVM reference, set by subclass constructors, to BaseModel's
 * change notification.
 */
using Dalvaren.AppCommon.API;
using Dalvaren.AppCommon.Model;

namespace Dalvaren.AppCommon.ViewModels
{
    public class BaseVM : BaseModel
    {
        public MainVM MainVM;
    }
}
