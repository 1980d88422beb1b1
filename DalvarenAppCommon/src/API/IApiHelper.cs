/*
 * Declares GET, POST and PUT calls by endpoint path; each comes as a BaseReturn overload and a
 * generic overload, and POST takes either a ready JSON string or an object to serialize.
 */
using System.Threading.Tasks;
using RestSharp;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;
using Dalvaren.Shared;

namespace Dalvaren.AppCommon.API
{
    public interface IApiHelper
    {
        Task<BaseReturn> GetAsync(string endpoint);
        Task<T> GetAsync<T>(string endpoint);
        Task<BaseReturn> PostAsync(string endpoint, string json);
        Task<T> PostAsync<T>(string endpoint, string json);
        Task<BaseReturn> PostAsync(string endpoint, object payload);
        Task<T> PostAsync<T>(string endpoint, object payload);
        Task<BaseReturn> PutAsync(string endpoint, string json);
        Task<T> PutAsync<T>(string endpoint, string json);
    }
}
