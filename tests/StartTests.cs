/*
 * Launches a Phone and expects the login screen with its sign-in, logo login, sign-up and
 * forgot-password buttons.
 */
using Xunit;

namespace Dalvaren.Tests
{
    public class StartTests
    {
        [Fact]
        public void Launch_ShowsTheLoginPage()
        {
            using var phone = new Phone();
            phone.See("[screen] Login").See("Button btnSignIn \"Sign In\"").See("Button googleLogin [g_logo.png]")
                .See("Button facebookLogin [fb_logo.png]").See("[siwa_logo.png]").See("Button \"Sign Up\"").See("Button \"Forgot Password\"");
        }
    }
}
