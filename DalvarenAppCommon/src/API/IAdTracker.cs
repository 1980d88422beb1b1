/*
 * Declares an async lookup of ad data that takes an IErrorHelper.
 */
using System.Threading.Tasks;
using Dalvaren.AppCommon.Model;

namespace Dalvaren.AppCommon.API
{
    public interface IAdTracker
    {
        Task<IAdData> GetAdData(IErrorHelper errorHelper);
    }
}
