/*
 * Wraps two account calls to the API: asking for a password reset and getting a fresh API key.
 * Each public async method runs a blocking worker on the thread pool through Task.Run. The worker
 * posts JSON with API.SubmitOperation, waits on its result and reads the reply as
 * MobileReturnLogin. API.SubmitOperation calls RefreshAPIKeyAsync after a 403 response, and the
 * new key is stored in both the view model and the persisted application properties.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Dalvaren.Shared;
using Dalvaren.Shared.Mobile;
using Xamarin.Forms;

namespace Dalvaren.MobileApp.API
{
    public class Account
    {
        public static async Task<BaseReturn> ForgotPassAsync(string email)
        {
            // Task.Run keeps the .Result wait inside ForgotPass off the caller's thread.
            return await Task.Run(() =>
            {
                return ForgotPass(email);
            });
        }

        private static BaseReturn ForgotPass(string email)
        {
            // The Working flag set here is cleared on every return path below, including both
            // failure paths.
            App.ViewModel.Working = true;
            
            string endpoint = "mobile/forgotpassword";
            string requestMethod = "POST";

            string json = "{Email: " + JsonConvert.ToString(email, '\'') + "}";

            BaseReturn rtn = new BaseReturn();

            DataReturn<HttpWebResponse> httpResponse = API.SubmitOperation(endpoint, requestMethod, json).Result;

            if (!httpResponse.Success)
            {
                rtn.Message = httpResponse.Message;
                App.ViewModel.Working = false;
                return rtn;
            }

            try
            {
                // The reply is parsed as MobileReturnLogin but handed back as a plain BaseReturn.
                rtn = JsonConvert.DeserializeObject<MobileReturnLogin>(API.ReadResponse(httpResponse.Data));

                App.ViewModel.Working = false;

                return rtn;
            }
            catch (Exception ex)
            {
                rtn.Message = "An exception occured when trying to read a response from API. <br/><br/>Exception: " + ex.Message + "<br/><br/>EndPoint:" + endpoint + "<br/><br/>Request Method:" + requestMethod;
                App.ViewModel.Working = false;
                return rtn;
            }
        }


        public static async Task<BaseReturn> RefreshAPIKeyAsync()
        {
            return await Task.Run(() =>
            {
                return RefreshAPIKey();
            });
        }

        private static BaseReturn RefreshAPIKey()
        {
            BaseReturn rtn = new BaseReturn();

            string endpoint = "customer/revalidateidx";
            string requestMethod = "POST";
            // The device is identified by the stored IDX property plus the view model's current
            // AccountID and EventID.
            string json = "{IDX: '" + Xamarin.Forms.Application.Current.Properties["IDX"]?.ToString() + "', AccountID: '" + App.ViewModel.AccountID.ToString() + "', EventID: '" + App.ViewModel.EventID.ToString() + "'}";

            DataReturn<HttpWebResponse> httpResponse = API.SubmitOperation(endpoint, requestMethod, json).Result;

            if (!httpResponse.Success)
            {
                rtn.Message = httpResponse.Message;
                App.ViewModel.Working = false;
                return rtn;
            }

            try
            {
                rtn = JsonConvert.DeserializeObject<MobileReturnLogin>(API.ReadResponse(httpResponse.Data));

                //Easier to save App.ViewModel.ApiKey first wihtout having to lock the properties
                if(rtn.Success)
                {
                    // On success the reply's Message is the new key. It is written to the view
                    // model first, which ApiHelper.ApiKey reads, then to Properties.
                    // SavePropertiesAsync persists it without being awaited.
                    App.ViewModel.ApiKey = rtn.Message;
                    Application.Current.Properties["APIKey"] = rtn.Message;
                    Application.Current.SavePropertiesAsync();
                }

                return rtn;
            }
            catch (Exception ex)
            {
                rtn.Message = "An exception occured when trying to read a response from API. <br/><br/>Exception: " + ex.Message + "<br/><br/>EndPoint:" + endpoint + "<br/><br/>Request Method:" + requestMethod;
                return rtn;
            }
        }
    }
}
