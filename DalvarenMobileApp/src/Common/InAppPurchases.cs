/*
 * Buys a product through CrossInAppBilling and reports the outcome to the server's
 * mobile/processiap endpoint through API.SubmitOperation. A completed purchase sends its
 * transaction ID via ProcessIAP. A failed connection, a null purchase or any exception sends an
 * error message via CancelIAP instead. The billing connection is closed in finally whatever
 * happens. All steps append to the shared static Log.
 */
using Newtonsoft.Json;
using Plugin.InAppBilling;
using System;
using System.Net;
using System.Threading.Tasks;
using Dalvaren.MobileApp.API;
using Dalvaren.Shared;
using Xamarin.Forms;

namespace Dalvaren.MobileApp.Common
{
    public class InAppPurchases
    {
        public static string Payload  = "GVLP";

        /// <summary>
        /// While this is true, WriteLog appends every entry to Log.
        /// </summary>
        private static bool VerboseLogging = true;
        /// <summary>
        /// Public and static, so every purchase in the process writes to this one growing string.
        /// </summary>
        public static string Log = "InAppPurchaseLog";

        private static void WriteLog(string newline)
        {
            if (VerboseLogging)
            {
                // Each entry starts with an HTML break and the local time. After one call, Log
                // reads InAppPurchaseLog<br>time: text.
                Log += "<br>";
                Log = Log + DateTime.Now.ToString() + ": " + newline;
            }            
        }

       /// <summary>
       /// Purchases an item from the app store and reports the result to the server
       /// </summary>
       /// <param name="productID">Label of purchase</param>
       /// <param name="paymentID">Payment ID</param>
        public static async Task<BaseReturn> PurchaseItem(string productID, string paymentID)
        {
            WriteLog("Start Purchase: productid = " + productID + " paymentid = " + paymentID);

            var billing = CrossInAppBilling.Current;

            // Starts as a failure. Every branch below replaces it with the result of CancelIAP or
            // ProcessIAP.
            BaseReturn rtn = new BaseReturn(false);
            
            try
            {
                WriteLog("Start Connection to App Store");

                var connected = await billing.ConnectAsync();

                if (!connected)
                {
                    string error = "Can't connect to App Store";

                    WriteLog(error);

                    // A failed store connection is still reported against paymentID, with the
                    // error as its message.
                    rtn = await CancelIAP(paymentID, error);
                }
                else
                {
                    WriteLog("Start Purchase");
                    //try to purchase item
                    var purchase = await billing.PurchaseAsync(productID, ItemType.InAppPurchase);

                    //possibility that a null came through.
                    if (purchase == null)
                    {
                        //did not purchase
                        string error = "No purchase was made";

                        WriteLog(error);

                        rtn = await CancelIAP(paymentID, error);
                    }
                    else
                    {
                        WriteLog("In app purchase paid.  Start Processing successful purchase.");

                        //purchased! update database.
                        rtn = await ProcessIAP(purchase, paymentID);
                    }
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                //problem with purchase
                string error = "Error: " + purchaseEx.PurchaseError.ToString();

                WriteLog(error + " " + purchaseEx.Message);

                // Only the PurchaseError value goes to the server. The exception message goes to
                // the log alone.
                rtn = await CancelIAP(paymentID, error);
            }
            catch (Exception ex)
            {
                //something else happened
                string error = "Issue Connecting: " + ex.Message;

                WriteLog(error);

                rtn = await CancelIAP(paymentID, error);
            }
            finally
            {
                // Runs after success, after a cancel report and after an exception.
                await billing.DisconnectAsync();
            }
            return rtn;
        }

        /// <summary>
        /// Reports a failed purchase for paymentID. If the post fails, SubmitOperation's failure is
        /// returned. Otherwise the caller gets the unsuccessful result built here, holding the
        /// original error.
        /// </summary>
        private static async Task<BaseReturn> CancelIAP(string paymentID, string error)
        {
            BaseReturn rtn = new BaseReturn(false, error);

            // JsonConvert.ToString with a single quote escapes and quotes each value, so paymentID
            // p1 becomes paymentID: 'p1'.
            string json = "{ paymentID: " + JsonConvert.ToString(paymentID, '\'') + ", message: " + JsonConvert.ToString(error, '\'') + " }";

            WriteLog("Cancel IAP: " + json);

            DataReturn<HttpWebResponse> httpResponse = await API.API.SubmitOperation("mobile/processiap", "POST", json);

            if (!httpResponse.Success)
            {
                return httpResponse.ToBaseReturn();
            }

            // The report reached the server, but the result stays unsuccessful because the
            // purchase failed.
            return rtn; //Success
        }

        private static async Task<BaseReturn> ProcessIAP(InAppBillingPurchase purchase, string paymentID)
        {
            BaseReturn rtn = new BaseReturn();

            // Pairs the app's paymentID with the store's transaction ID for the server to record
            // the purchase.
            string json = "{ paymentID: '" + paymentID + "', transactionID: '" + purchase.Id + "' }";

            WriteLog("Process IAP: " + json);

            DataReturn<HttpWebResponse> httpResponse = await API.API.SubmitOperation("mobile/processiap", "POST", json);

            if (!httpResponse.Success)
            {
                WriteLog("Unsuccessful: " + httpResponse.Message);

                // A failed post is turned into a BaseReturn carrying SubmitOperation's message.
                return httpResponse.ToBaseReturn();
            }
            else
            {
                try
                {
                    WriteLog("Successful... Deserializing...");

                    string jsonResponse = API.API.ReadResponse(httpResponse.Data);

                    // The server's own Success and Message become the result of the purchase.
                    rtn = JsonConvert.DeserializeObject<BaseReturn>(jsonResponse);
                }
                catch (Exception ex)
                {
                    // An unreadable reply yields a failure holding the full exception text, stack
                    // trace included.
                    rtn.Success = false;
                    rtn.Message = ex.ToString(); 

                    WriteLog("Exception Deserializing: " + rtn.Message);
                }

            }

            // Reached after both a parsed reply and a parse failure, so rtn.Message here is either
            // the server's message or the exception text.
            WriteLog("Successfully Processed. " + rtn.Message);

            return rtn; //Success
        }        

    }
}
