/*
 * Sends GET, POST and PUT requests to paths under one base URL and deserializes each JSON reply
 * into the caller's type, BaseReturn by default. Every public call builds its request through
 * _BuildRequest, which joins base and endpoint and adds the Authorization header, then sends it
 * through _SubmitRequestAsync. That method sets the user agent and AppGUID cookie on the one
 * shared Client, throws on failure and parses the content. Subclasses supply ApiKey and AppGuid.
 */
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Dalvaren.AppCommon.Model;
using Dalvaren.Shared;
using Newtonsoft.Json;
using RestSharp;

namespace Dalvaren.AppCommon.API
{
    // REST API communication to Dalvaren webapp
    // JSON responses will be automatically deserialized
    // to Response<T>, where T is a viewmodel in the shared library
    public abstract class ApiHelper : IApiHelper
    {
        public string UserAgent { get; set;}
        public Uri ApiUrl { get; private set; }

        /// <summary>
        /// One client serves every request, so the user agent and cookie container set in
        /// _SubmitRequestAsync persist between calls and are shared by overlapping calls.
        /// </summary>
        public IRestClient Client = new RestSharp.RestClient();

        public abstract string ApiKey { get; }

        public abstract string AppGuid { get; }

        /// <summary>
        /// The Uri constructor throws on a null, relative or malformed base URL, so a bad address
        /// fails here and not on the first request.
        /// </summary>
        public ApiHelper(string apiUrl)
        {
            ApiUrl = new Uri(apiUrl);
        }

        private RestRequest _AddApiKeyIfPresent(RestRequest request)
        {
            // If reading ApiKey throws, the exception is swallowed and the request goes out
            // without an Authorization header.
            try {
                request.AddHeader("Authorization", "Basic " + ApiKey);
            }
            catch { }

            return request;
        }

        private void _AddCookie(string key, string val)
        {
            // We need to add any cookies to the container and re-assign the
            // container to the client, per the documentation:
            // https://github.com/restsharp/RestSharp/wiki/Cookies#blocking-cross-domain-cookies
            Cookie c = new Cookie(key, val);
            c.Domain = ApiUrl.Host; //the domain to associate the cookie with
            // The container is created on first use and then kept, so cookies added earlier stay
            // with the client.
            if (Client.CookieContainer == null)
            {
                Client.CookieContainer = new CookieContainer();
            }

            Client.CookieContainer.Add(c);
        }

        private RestRequest _BuildRequest(string endpoint, Method method)
        {
            // The endpoint is appended as plain text with no separator added, so the base URL
            // carries its own trailing slash; ApiUrl is never null once construction succeeds, so
            // the ?. does not change the result.
            var request = new RestRequest(new Uri(ApiUrl?.ToString() + endpoint), method);
            return _AddApiKeyIfPresent(request);
        }

        private void _BypassSSLInDebug()
        {
        }

        private static T _ParseResponse<T>(string responseString)
        {
            return JsonConvert.DeserializeObject<T>(responseString);
        }

        private async Task<T> _SubmitRequestAsync<T>(RestRequest request)
        {
            // User agent and cookie are reapplied on each send, so changes to UserAgent or AppGuid
            // take effect on the next request; a blank AppGuid adds nothing but leaves any earlier
            // cookie in place.
            Client.UserAgent = UserAgent;
            if (!string.IsNullOrWhiteSpace(AppGuid))
            {
                _AddCookie("AppGUID", AppGuid);
            }
            var response = await Client.ExecuteAsync(request);

            if (response == null) throw new Exception("Response was null");
            // IsSuccessful is false for a non-2xx status and for transport failures, where
            // StatusCode is 0 and ErrorMessage holds the cause; both become a plain Exception, so
            // callers never receive a failed response.
            if (!response.IsSuccessful) throw new Exception($"Error {response.StatusCode}: {response.ErrorMessage}");

            return _ParseResponse<T>(response.Content);
        }

        private async Task<T> _SubmitRequestWithPayloadAsync<T>(string endpoint, string json, Method method)
        {
            if (String.IsNullOrWhiteSpace(endpoint)) throw new ArgumentException("Endpoint cannot be blank");
            if (String.IsNullOrWhiteSpace(json)) throw new ArgumentException("JSON cannot be blank");

            var request = _BuildRequest(endpoint, method);
            // RestSharp 106 sends a string body as it stands, without serializing it again.
            request.AddJsonBody(json);

            return await _SubmitRequestAsync<T>(request);
        }

        private async Task<T> _SubmitRequestWithPayloadAsync<T>(string endpoint, object obj, Method method)
        {
            if (String.IsNullOrWhiteSpace(endpoint)) throw new ArgumentException("Endpoint cannot be blank");
            // The object overload rejects only null; RestSharp serializes the object itself, so an
            // object with no set fields still goes out as a body.
            if (obj == null) throw new ArgumentException("JSON cannot be blank");

            var request = _BuildRequest(endpoint, method);
            request.AddJsonBody(obj);

            return await _SubmitRequestAsync<T>(request);
        }

        /// <summary>
        /// Overloads without a type argument read the reply as BaseReturn.
        /// </summary>
        public async Task<BaseReturn> GetAsync(string endpoint)
        {
            return await GetAsync<BaseReturn>(endpoint);
        }
        public async Task<T> GetAsync<T>(string endpoint)
        {
            if (String.IsNullOrWhiteSpace(endpoint))
                throw new ArgumentException("Endpoint cannot be blank");

            var request = _BuildRequest(endpoint, Method.GET);
            return await _SubmitRequestAsync<T>(request);
        }
        

        public async Task<BaseReturn> PostAsync(string endpoint, string json)
        {
            return await PostAsync<BaseReturn>(endpoint, json);
        }
        public async Task<T> PostAsync<T>(string endpoint, string json)
        {
            return await _SubmitRequestWithPayloadAsync<T>(endpoint, json, Method.POST);
        }


        public async Task<BaseReturn> PostAsync(string endpoint, object payload)
        {
            return await PostAsync<BaseReturn>(endpoint, payload);
        }
        public async Task<T> PostAsync<T>(string endpoint, object payload)
        {
            return await _SubmitRequestWithPayloadAsync<T>(endpoint, payload, Method.POST);
        }


        public async Task<BaseReturn> PutAsync(string endpoint, string json)
        {
            return await PutAsync<BaseReturn>(endpoint, json);
        }
        public async Task<T> PutAsync<T>(string endpoint, string json)
        {
            return await _SubmitRequestWithPayloadAsync<T>(endpoint, json, Method.PUT);
        }
    }
}
