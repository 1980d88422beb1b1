/*
 * Passes email and password unchanged to the shared login attempt base.
 */
namespace Dalvaren.MobileApp.Model {
    public class LoginAttempt : AppCommon.Model.LoginAttempt {
        public LoginAttempt(string email, string password) : base(email, password) { }
    }
}
