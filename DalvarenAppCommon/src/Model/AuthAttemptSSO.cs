/*
 * Runs a single-sign-on sign-in. Authenticate stores the API helper and starts a platform flow
 * whose token arrives through AuthTcs, then hands that token to the subclass's LoginWithToken.
 * Apple sign-in on iOS 13 or later uses the native Apple authenticator and registers the account
 * with the server; every other case opens InitialAuthUrl in the web authenticator and waits for
 * CallbackUriScheme. Errors and cancellations from either flow become exceptions on AuthTcs, so
 * awaiting Authenticate reports them. The static Current lets CheckStatus cancel an unfinished
 * non-iOS flow.
 */
using System;
using System.Threading.Tasks;
using Dalvaren.AppCommon.API;
using Dalvaren.Shared;
using Dalvaren.Shared.JSON;
using Xamarin.Essentials;

namespace Dalvaren.AppCommon.Model
{
    public abstract class AuthAttemptSSO : AuthAttempt
    {
        /// <summary>
        /// Set by the constructor and cleared after a successful login or by CheckStatus, so only
        /// the most recently constructed attempt is tracked.
        /// </summary>
        protected static AuthAttemptSSO Current;

        protected readonly SSOJSON.Providers Provider;
        /// <summary>
        /// Assigned in Authenticate before the flow starts, because RegisterAppleAccount posts
        /// through it.
        /// </summary>
        protected IApiHelper api;

        /// <summary>
        /// Both values must be set before the browser path runs; new Uri throws on null or
        /// malformed input, and GetAuthToken turns that into a faulted AuthTcs.
        /// </summary>
        public static string CallbackUriScheme { get; protected set; }
        public static string InitialAuthUrl { get; protected set; }

        private Task<WebAuthenticatorResult> AuthTask;
        /// <summary>
        /// Bridges GetAuthToken, which is not awaited, to AuthAndLogin, which waits on this.
        /// </summary>
        private readonly TaskCompletionSource<string> AuthTcs = new TaskCompletionSource<string>();

        protected AuthAttemptSSO(SSOJSON.Providers provider)
        {
            Provider = provider;
            Current = this;
        }

        public override Task Authenticate(IApiHelper api)
        {
            if (api == null)
                throw new ArgumentNullException("api");

            this.api = api;
            return AuthAndLogin();
        }

        protected abstract Task LoginWithToken(string token);

        async Task AuthAndLogin()
        {
            // Not awaited: every outcome, including thrown exceptions, is routed into AuthTcs,
            // which the next line waits on, so CheckStatus can complete it first.
            GetAuthToken();
            string idToken = await AuthTcs.Task;

            await LoginWithToken(idToken);

            // Reached only when the token and LoginWithToken both succeed; an exception above
            // leaves Current pointing at this attempt.
            Current = null;
        }

        private async Task GetAuthToken()
        {
            var cancelledException = new TaskCanceledException("Cancelled");
            try
            {
                await SetAuthTokenResult();
            }
            catch (TaskCanceledException)
            {
                AuthTcs.TrySetException(cancelledException);
            }
            catch (Exception ex)
            {
                // This Apple authorization error, recognised by its message text, is reported as a
                // cancellation like the TaskCanceledException above.
                if (ex.Message.Contains("com.apple.AuthenticationServices.AuthorizationError error 1001"))
                    AuthTcs.TrySetException(cancelledException);
                else
                    AuthTcs.TrySetException(ex);
            }
        }

        private async Task SetAuthTokenResult()
        {
            WebAuthenticatorResult r = await this.AuthAppleNative();
            if (r == null)
                r = await AuthBrowser();

            // An access token wins over an ID token; a result carrying both uses AccessToken.
            string authToken = r?.AccessToken ?? r?.IdToken;

            if (authToken == null)
            {
                // No result, or a result without an "err" property, leaves error null.
                string error = null;
                r?.Properties.TryGetValue("err", out error);
                if (error == null)
                    throw new ArgumentException("AuthToken was null");

                throw new Exception(error);
            }

            authToken = CleanToken(authToken);

            AuthTcs.TrySetResult(authToken);
        }

        private async Task<WebAuthenticatorResult> AuthBrowser()
        {
            Uri url = new Uri(InitialAuthUrl);
            Uri callbackUri = new Uri(CallbackUriScheme);

            AuthTask = WebAuthenticator.AuthenticateAsync(url, callbackUri);
            return await AuthTask;
        }

        private async Task<WebAuthenticatorResult> AuthAppleNative()
        {
            if (
                Provider != SSOJSON.Providers.APPLE
                || DeviceInfo.Platform != DevicePlatform.iOS
                || DeviceInfo.Version.Major < 13
            )
                return null;


            AuthTask = AppleSignInAuthenticator.AuthenticateAsync(new AppleSignInAuthenticator.Options { IncludeEmailScope = true, IncludeFullNameScope = true });
            WebAuthenticatorResult result = await AuthTask;

            // A failed registration only sets AuthError; the token is still returned and the login
            // continues.
            await RegisterAppleAccount(result);

            return result;
        }

        /// <summary>
        /// Drops everything from the first '#': "abc#x" gives "abc", and a token without '#' is
        /// returned unchanged.
        /// </summary>
        private string CleanToken(string authToken)
        {
            int hashtagIndex = authToken.IndexOf('#');
            if (hashtagIndex < 0)
                return authToken;

            return authToken.Substring(0, hashtagIndex);
        }

        private async Task RegisterAppleAccount(WebAuthenticatorResult r)
        {

            AppleAccount acct = new AppleAccount();
            if (r.Properties.TryGetValue("name", out string name))
            {
                if (!string.IsNullOrEmpty(name))
                    acct.Name = name;
            }
            if (r.Properties.TryGetValue("email", out string email))
            {
                if (!string.IsNullOrEmpty(email))
                    acct.Email = email;
            }

            acct.IdToken = JwtToken.Decode(r?.IdToken);
            BaseReturn resp = await api.PostAsync("mobile/RegisterAppleASSO", acct);
            if (!resp.Success)
                this.AuthError = resp.Message;
        }

        /// <summary>
        /// Static so a page can call it without holding the attempt. It returns early on iOS, when
        /// no attempt or flow is tracked, or once the flow has completed; otherwise it faults
        /// AuthTcs with a cancellation and forgets the attempt.
        /// </summary>
        public static async Task CheckStatus()
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
                return;

            if (Current == null || Current.AuthTask == null)
                return;

            if (Current.AuthTask.IsCompleted)
                return;

            //user canceled
            TaskCanceledException ex = new TaskCanceledException("Cancelled");
            // Once an attempt has been cancelled here, a later outcome of its auth task leaves
            // AuthTcs as it is (the Try forms in GetAuthToken and SetAuthTokenResult).
            Current.AuthTcs.SetException(ex);
            Current = null;
        }
    }
}
