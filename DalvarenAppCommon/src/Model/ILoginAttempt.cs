/*
 * Describes one login attempt: Authenticate runs it against an IApiHelper, and the flags, error
 * text and MobileReturnLogin report its outcome.
 */
using System.Threading.Tasks;
using Dalvaren.AppCommon.API;
using Dalvaren.Shared.Mobile;

namespace Dalvaren.AppCommon.Model
{
    public interface ILoginAttempt
    {
        bool AuthAttempted { get; }
        string AuthError { get; }
        MobileReturnLogin AuthResponse { get; }
        bool AuthSucceeded { get; }

        Task Authenticate(IApiHelper api);
        Task<IAdData> GetAdData();
    }
}
