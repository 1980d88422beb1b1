/*
 * Reports client errors and exceptions to the mobile/error endpoint: each method packs its inputs
 * into a MobileError, serializes it to a JSON string and posts it through the injected IApiHelper,
 * returning the server's BaseReturn.
 */
using System;
using System.Threading.Tasks;
using Dalvaren.Shared;
using Dalvaren.Shared.Mobile;
using Newtonsoft.Json;

namespace Dalvaren.AppCommon.API
{
    public class ErrorHelper : IErrorHelper
    {
        public IApiHelper Api { get; set; }

        public ErrorHelper(IApiHelper api)
        {
            Api = api;
        }

        /// <summary>
        /// Implemented explicitly, so these methods are reachable only through an IErrorHelper
        /// reference; a null severity becomes Medium before the enum is cast to the byte the model
        /// stores.
        /// </summary>
        async Task<BaseReturn> IErrorHelper.LogErrorAsync(string message, string notes, int? accountID, MobileError.SeverityValue? severity)
        {
            severity ??= MobileError.SeverityValue.Medium;

            var log = JsonConvert.SerializeObject(new MobileError
            {
                AccountID = accountID,
                Message = message,
                Notes = notes,
                Severity = (byte)severity
            });
            return await Api.PostAsync("mobile/error", log);
        }

        async Task<BaseReturn> IErrorHelper.LogExceptionAsync(Exception ex, string notes, int? accountID, MobileError.SeverityValue? severity)
        {
            severity ??= MobileError.SeverityValue.Medium;

            var log = JsonConvert.SerializeObject(new MobileError
            {
                AccountID = accountID,
                Message = ex.Message,
                Notes = notes,
                Severity = (byte)severity,
                StackTrace = ex.StackTrace
            });
            return await Api.PostAsync("mobile/error", log);
        }
    }
}
