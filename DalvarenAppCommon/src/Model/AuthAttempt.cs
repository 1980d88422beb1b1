/*
 * Base for one sign-in or sign-up try: a subclass's Authenticate calls the server and fills the
 * Auth properties, which the view models then read to decide between saving the login and showing
 * AuthError.
 */
using System;
using System.Threading.Tasks;
using Dalvaren.AppCommon.API;
using Dalvaren.Shared.Mobile;

namespace Dalvaren.AppCommon.Model
{
    public abstract class AuthAttempt : ILoginAttempt
    {
        public IAdTracker AdTracker;
        public IErrorHelper ErrorHelper;

        public abstract Task Authenticate(IApiHelper api);

        public bool AuthAttempted { get; protected set; }

        public string AuthError { get; protected set; }

        public MobileReturnLogin AuthResponse { get; protected set; }

        public bool AuthSucceeded { get; protected set; }

        /// <summary>
        /// Returns null unless both AdTracker and ErrorHelper have been assigned; otherwise the
        /// tracker's result is passed through as is.
        /// </summary>
        public async Task<IAdData> GetAdData()
        {
            IAdData data = null;

            if (AdTracker != null && ErrorHelper != null)
            {
                data = await AdTracker.GetAdData(ErrorHelper);
            }

            return data;
        }
    }
}
