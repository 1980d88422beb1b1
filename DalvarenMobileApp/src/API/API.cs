using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Dalvaren.MobileApp.ViewModels;
using Newtonsoft.Json;

using Dalvaren.Shared;

namespace Dalvaren.MobileApp.API
{
    [Obsolete("Use ApiHelper Instead")]
    public class API
    {
        protected static string ApiUrl => Configuration.ApiUrl;

        /// <summary>
        /// Returns Success false with a message rather than throwing; retry is true only on the one
        /// repeat after a key refresh.
        /// </summary>
        public static async Task<DataReturn<HttpWebResponse>> SubmitOperation(string endpoint, string requestMethod, string json = null, bool retry = false)
        {
            DataReturn<HttpWebResponse> rtn = new DataReturn<HttpWebResponse>();
            HttpWebResponse httpResponse = null;
            string failure = "There was no response.";

            #region Check for minimum data...

            if (string.IsNullOrWhiteSpace(endpoint))
            {
                rtn.Message = "Endpoint not set.";

                return rtn; //We're missing critical data, no need to cary on
            }

            if (string.IsNullOrWhiteSpace(requestMethod))
            {
                rtn.Message = "Request method not set.";

                return rtn; //We're missing critical data, no need to cary on
            }

            //For anything but GET request, we need to send JSON data as well
            if (!string.Equals(requestMethod, "GET", StringComparison.CurrentCultureIgnoreCase) && string.IsNullOrWhiteSpace(json))
            {
                rtn.Message = "JSON data not included.";

                return rtn; //We're missing critical data, no need to cary on
            }
            #endregion

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ApiUrl + endpoint);
                request.Method = requestMethod;
                request.ContentType = "application/json; charset=UTF-8";
                request.Accept = "application/json";

                if (!string.Equals(requestMethod, "GET", StringComparison.CurrentCultureIgnoreCase))
                {
                    IAsyncResult requestResult = request.BeginGetRequestStream(null, null);
                    // A request still waiting after 30 seconds is aborted, so EndGetRequestStream
                    // throws a WebException instead of blocking on.
                    if (!requestResult.AsyncWaitHandle.WaitOne(30000)) //30 second timeout
                        request.Abort();

                    UTF8Encoding encoding = new UTF8Encoding();

                    using (Stream stream = request.EndGetRequestStream(requestResult))
                    {
                        byte[] bytes = encoding.GetBytes(json);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }

                IAsyncResult responseResult = request.BeginGetResponse(null, null);
                if (!responseResult.AsyncWaitHandle.WaitOne(30000)) //30 second timeout
                    request.Abort();
                httpResponse = (HttpWebResponse)request.EndGetResponse(responseResult);
            }
            catch (WebException ex)
            {
                // ex.Response is null for failures with no response, such as DNS errors.
                HttpWebResponse response = (HttpWebResponse)ex.Response;
                var status = response?.StatusCode;
                // The error response holds its connection until it is disposed.
                response?.Dispose();

                // Only a 403 triggers a refresh, and only once. Any other WebException falls
                // through to the null response check below, with its message.
                if (!retry && status == HttpStatusCode.Forbidden)
                {
                    await Account.RefreshAPIKeyAsync(); //This will go GET auth/revalidate to GET a new API key

                    //Now that we have a new API Key, we can retry the call once
                    return await SubmitOperation(endpoint, requestMethod, json, true);
                }

                failure = ex.Message;
            }
            catch (Exception ex) //All other exceptions
            {
                rtn.Message = "An exception occured when trying to get response from API. <br/><br/>Exception: " + ex.Message + "<br/><br/>EndPoint:" + endpoint + "<br/><br/>Request Method:" + requestMethod;

                return rtn; //Error
            }

            // Reached after a WebException that was not retried, since httpResponse is still null.
            if (httpResponse == null)
            {
                rtn.Message = "An exception occured when trying to get response from API. <br/><br/>Exception: " + failure + "<br/><br/>EndPoint:" + endpoint + "<br/><br/>Request Method:" + requestMethod;

                return rtn; //Error
            }

            // The caller owns the response and must read it, for example with ReadResponse.
            rtn.Data = httpResponse;
            rtn.Success = true;

            return rtn; //Success
        }

        /// <summary>
        /// Convert an object to JSON string, escaping non-ASCII characters
        /// </summary>
        /// <param name="obj">Object to convert</param>
        /// <returns></returns>
        public string ToJSONString(object obj, bool jsEncode = true)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.StringEscapeHandling = StringEscapeHandling.EscapeNonAscii;
                                             
            return JsonConvert.SerializeObject(obj, settings);
        }

        /// <summary>
        /// Read response in stream using UTF-8 encoding
        /// </summary>
        /// <param name="wr">Web Response from HttpWebRequest</param>
        /// <returns></returns>
        public static string ReadResponse(WebResponse wr)
        {
            // Neither the reader nor the response is disposed here.
            return new StreamReader(wr.GetResponseStream(), System.Text.Encoding.UTF8).ReadToEnd();
        }
    }
}
