namespace Dalvaren.Shared.Mobile
{
    /// <summary>
    /// State and Nonce are set by no constructor and stay null until assigned.
    /// </summary>
    public class MobileReturnLogin : BaseReturn
    {
        public int AccountID { get; set; }
        public string IDX { get; set; }
        public string APIKey { get; set; }
        public string LoginURL { get; set; }
        public string State { get; set; }       //Identifies the TRY implementation, expandable for demographic stats in future
        public string Nonce { get; set; }       //Generated per platform for the TRY implementation, not added to the URL

        public MobileReturnLogin() : base()
        {
        }

        public MobileReturnLogin(bool success, string message)
        {
            Success = success;
            Message = message;
        }

        /// <summary>
        /// The APIKey and IDX parameters share the property names, so this. is needed. Without it,
        /// each property would be left unset.
        /// </summary>
        public MobileReturnLogin(bool success, string message, int accountID, string APIKey, string loginURL, string IDX)
        {
            Success = success;
            Message = message;
            AccountID = accountID;
            this.APIKey = APIKey;
            LoginURL = loginURL;
            this.IDX = IDX;
        }
    }
}
