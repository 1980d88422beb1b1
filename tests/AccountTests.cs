using System;
using System.Linq;
using Xunit;

namespace Dalvaren.Tests
{
    /// <summary>Sign-in, sign-up, social sign-in and sign-up, forgot password.</summary>
    public class AccountTests
    {
        /// <summary>
        /// Sign-up shows the terms alert first and then the offers alert. Answering Yes and then No
        /// stores the new account with terms accepted and marketing opt-in false, which the
        /// personal sign-up test checks.
        /// </summary>
        static void AnswerConsents(Phone phone) =>
            phone.See("[alert] Dalvaren Terms and Conditions").Do("answer Yes").See("[alert] Opt-In to Offers").Do("answer No");

        [Fact]
        public void EmailSignIn_WrongPasswordShowsTheServiceMessage_ThenSignsInAndRegistersThePushToken()
        {
            // ExistingAccount posts to the service's own sign-up, so the account exists before the
            // phone starts and its password is known.
            var email = Phone.ExistingAccount("right-pw");
            using var phone = new Phone();
            phone.See("[screen] Login").Do($"type txtEmail {email}").Do("type txtPassword wrong-pw").Do("tap btnSignIn")
                .See("Label \"Invalid email or password\"");

            // Only the password is typed again, because the email field keeps its value from the
            // failed attempt.
            phone.Do("type txtPassword right-pw").Do("tap btnSignIn");
            Phone.SeeWebViewAtLoginAddress(phone);
            phone.See("POST /api/v1/mobile/registerpushtoken");
            // The account is found by its unique email, and its push tokens must include this
            // device's token once the sign-in has succeeded.
            Assert.Contains(phone.Device.PushToken, Phone.Service.Accounts.Single(a => a.Email == email).PushTokens);
        }

        [Fact]
        public void EmailSignIn_BlankFieldsShowTheirMessage()
        {
            using var phone = new Phone();
            // With both fields blank, only the email message is expected; the password message
            // appears once an email is typed.
            phone.See("[screen] Login").Do("tap btnSignIn").See("Label \"Email cannot be blank\"");
            phone.Do("type txtEmail someone@example.com").Do("tap btnSignIn").See("Label \"Password cannot be blank\"");
        }

        [Fact]
        public void EmailSignUp_Personal_LandsInTheWebView_AndTheLoginSurvivesARelaunch()
        {
            var email = Phone.NewEmail();
            using var phone = new Phone();
            phone.See("[screen] Login").Do("tap Sign Up").See("[screen] SignUp").Do("tap btnPersonal").See("Switch swtTerms off")
                .Do($"type txtEmail {email}").Do("type txtFirst Ann").Do("type txtLast Lee").Do("type txtPassword pw-1").Do("tap btnSignUp");
            AnswerConsents(phone);
            Phone.SeeWebViewAtLoginAddress(phone);
            var account = Phone.Service.Accounts.Single(a => a.Email == email);
            // The tuple compares all four stored values at once: "P" is the personal account type,
            // and the No given to offers is stored as false.
            Assert.Equal(("P", "Ann", "Lee", false), (account.AccountType, account.First, account.Last, account.MarketingOptIn.Value));

            // Start quits the app and launches it again on the same device folder. Reaching the
            // web view from the Loading screen without typing anything shows that the saved login
            // is read back at launch.
            phone.Start();
            phone.See("[screen] Loading");
            Phone.SeeWebViewAtLoginAddress(phone);
        }

        [Fact]
        public void EmailSignUp_Professional_NeedsAnIndustry_RefusesATakenEmailAndDeclinedTerms()
        {
            var taken = Phone.ExistingAccount("pw");
            using var phone = new Phone();
            // Choosing professional shows the industry picker. The first try uses an email that is
            // already taken and declines the terms, so it fails before reaching the service.
            phone.See("[screen] Login").Do("tap Sign Up").See("[screen] SignUp").Do("tap btnProfessional").See("Picker pckIndustry")
                .Do($"type txtEmail {taken}").Do("type txtPassword pw-2").Do("tap btnSignUp")
                .See("[alert] Dalvaren Terms and Conditions").Do("answer No")
                .See("Label \"You cannot use Dalvaren without accepting our terms and conditions\"");

            // This time the terms switch is on, so only the offers alert appears. The industry is
            // still unpicked, so sign-up stops with the industry message.
            phone.Do("type txtPassword pw-2").Do("tap swtTerms").Do("tap btnSignUp").See("[alert] Opt-In to Offers").Do("answer Yes")
                .See("Label \"Please select your industry\"");

            // With an industry picked, the form reaches the service, which refuses the taken
            // email; its message is shown as a label.
            phone.Do("pick pckIndustry Tech").Do("type txtPassword pw-2").Do("tap btnSignUp")
                .See($"Label \"An account already exists for {taken}. Please sign in instead.\"");

            var email = Phone.NewEmail();
            phone.Do($"type txtEmail {email}").Do("type txtPassword pw-2").Do("tap btnSignUp");
            Phone.SeeWebViewAtLoginAddress(phone);
            var account = Phone.Service.Accounts.Single(a => a.Email == email);
            // Picking Tech stores IndustryID 12, and the Yes given to offers earlier on the same
            // form is kept as MarketingOptIn true.
            Assert.Equal(("B", 12, true), (account.AccountType, account.IndustryID.Value, account.MarketingOptIn.Value));
        }

        [Fact]
        public void GoogleSignUp_ThenGoogleSignIn_LandInTheWebView()
        {
            var email = Phone.NewEmail();
            using var phone = new Phone();
            phone.See("[screen] Login").Do("tap Sign Up").See("[screen] SignUp").Do("tap btnPersonal").See("Switch swtTerms off").Do("tap googleSignup");
            AnswerConsents(phone);
            // The browser opens at the service's GetAuth address with provider GOOGLE. While it is
            // open, the Facebook sign-up button is shown disabled.
            phone.See("[browser] " + Phone.Service.BaseUrl + "api/v1/mobile/GetAuth?app=MobileApp&provider=GOOGLE");
            Assert.Contains("Button facebookSignup [fb_logo.png] (disabled)", phone.Screen());
            phone.Do($"signin {email}");
            Phone.SeeWebViewAtLoginAddress(phone);

            // A second phone, with its own device folder, signs in with Google using the same
            // email and finds the account that the sign-up linked.
            using var other = new Phone();
            other.See("[screen] Login").Do("tap googleLogin").See("[browser]").Do($"signin {email}");
            Phone.SeeWebViewAtLoginAddress(other);
        }

        [Fact]
        public void SocialSignIn_ClosedBrowserCancels_AndTheServicesErrorsAreShown()
        {
            using var phone = new Phone();
            // Closing the browser ends the wait with Cancelled. A sign-in with no email, and then
            // a Google email that has no linked account, each show a different service message.
            phone.See("[screen] Login").Do("tap facebookLogin").See("[browser]").Do("close").See("Label \"Cancelled\"");
            phone.Do("tap facebookLogin").See("[browser]").Do("signin").See("Label \"The sign-in service was given no account\"");
            phone.Do("tap googleLogin").See("[browser]").Do($"signin {Phone.NewEmail()}").See("Label \"No account is linked to this sign-in\"");
        }

        [Fact]
        public void ForgotPassword_AnswersAKnownEmailWithSuccessAndAnUnknownOneWithError()
        {
            var email = Phone.ExistingAccount("pw");
            using var phone = new Phone();
            // Both answers come as alerts dismissed with OK, and the back command returns to
            // Login.
            phone.See("[screen] Login").Do("tap Forgot Password").See("[screen] ForgotPassword")
                .Do($"type txtEmail {email}").Do("tap btnSubmit").See($"[alert] Success: A link to reset your password was sent to {email}").Do("answer OK")
                .Do("type txtEmail nobody@example.com").Do("tap btnSubmit").See("[alert] Error: No account was found for nobody@example.com").Do("answer OK")
                .Do("back").See("[screen] Login");
        }
    }
}
