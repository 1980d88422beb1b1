/*
 * Reports the result of creating an account, adding the account ID, redirect, distinct ID and
 * login URL to the success flag and message. NewAccountCreated starts true for every instance.
 */
namespace Dalvaren.Shared.Mobile
{
    public class MobileAccountCreateReturn : BaseReturn
    {
        public int AccountID;
        public string Redirect;
        public string MixpanelDistinctID;
        public string LoginURL;
        public bool NewAccountCreated = true;     //Default of new account created so apps use that logic

        public MobileAccountCreateReturn() : base()
        {
        }

        /// <summary>
        /// The base default constructor still runs implicitly before these assignments, so Success
        /// and Message are simply overwritten.
        /// </summary>
        public MobileAccountCreateReturn(bool success, string message)
        {
            Success = success;
            Message = message;
        }
    }
}
