/*
 * Declares reporting of an error message or an exception, each with optional account ID and
 * severity, answered by a BaseReturn.
 */
using System;
using System.Threading.Tasks;
using Dalvaren.Shared;
using Dalvaren.Shared.Mobile;

namespace Dalvaren.AppCommon.API
{
    public interface IErrorHelper
    {
        Task<BaseReturn> LogErrorAsync(string message, string notes, int? accountID, MobileError.SeverityValue? severity);
        Task<BaseReturn> LogExceptionAsync(Exception ex, string notes, int? accountID, MobileError.SeverityValue? severity);
    }
}
