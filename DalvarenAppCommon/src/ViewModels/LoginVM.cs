/*
 * Drives a login page: four commands start either an email-and-password attempt or an SSO attempt
 * for Facebook, Google or Apple, each built by the subclass's factory methods. Every path goes
 * through Authenticate, which marks the model busy and disables the commands, then through
 * CheckLogin, which saves a successful login into MainVM and raises Succeeded or shows the
 * attempt's AuthError. Exceptions become ErrorMsg, and the finally blocks clear IsWorking and
 * re-evaluate every command.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Dalvaren.AppCommon.API;
using Dalvaren.AppCommon.Model;
using Dalvaren.Shared.JSON;
using Xamarin.Forms;

namespace Dalvaren.AppCommon.ViewModels
{
    public abstract class LoginVM : BaseVM
    {
        private string email;
        private string password;
        private string errorMsg;
        private bool errorVisible;

        /// <summary>
        /// Raised both after a successful attempt and from the public CheckLogin when MainVM
        /// already holds a login.
        /// </summary>
        public event EventHandler<EventArgs> Succeeded;
        public string Email
        {
            get { return email; }
            set
            {
                SetProperty(ref email, value);
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                SetProperty(ref password, value);
            }
        }

        public string ErrorMsg
        {
            get { return errorMsg; }
            set { SetProperty(ref errorMsg, value); }
        }

        public bool ErrorVisible
        {
            get { return errorVisible; }
            set { SetProperty(ref errorVisible, value); }
        }

        protected LoginVM(MainVM main)
        {
            this.MainVM = main;
        }

        /// <summary>
        /// Created lazily by the getters below; the CanExecute of each reads IsNotWorking.
        /// </summary>
        private ICommand loginCommand, fbLoginCommand, gLoginCommand, aLoginCommand;

        /// <summary>
        /// Each command is built once, so ChangeCanExecute in refreshCanExecute reaches the instance
        /// a view bound.
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                return loginCommand ??= new Command(async () => await Login(),
                    () => IsNotWorking);
            }
        }

        public ICommand FBLoginCommand
        {
            get
            {
                return fbLoginCommand ??= new Command(async () => await SSOLogin(SSOJSON.Providers.FACEBOOK),
                    () => IsNotWorking);
            }
        }

        public ICommand GLoginCommand
        {
            get
            {
                return gLoginCommand ??= new Command(async () => await SSOLogin(SSOJSON.Providers.GOOGLE),
                    () => IsNotWorking);
            }
        }

        public ICommand ALoginCommand
        {
            get
            {
                return aLoginCommand ??= new Command(async () => await SSOLogin(SSOJSON.Providers.APPLE),
                    () => IsNotWorking);
            }
        }

        protected abstract SSOLoginAttempt CreateSSOLoginAttempt(SSOJSON.Providers provider);
        protected abstract LoginAttempt CreateLoginAttempt();

        /// <summary>
        /// Unlike Login, this path leaves Password alone in finally.
        /// </summary>
        private async Task SSOLogin(SSOJSON.Providers provider)
        {
            try
            {
                // Created inside the try so an exception from the factory or from the SSO flow,
                // including a cancellation, is shown as ErrorMsg.
                SSOLoginAttempt login = CreateSSOLoginAttempt(provider);
                await Authenticate(login);
                CheckLogin(login);
            }
            catch (System.Exception ex)
            {
                Fail(ex.Message);
            }
            finally
            {
                // Fail clears IsWorking but the success path does not, so it is reset here in
                // every case.
                IsWorking = false;
                refreshCanExecute();
            }
        }

        private async Task Login()
        {
            try
            {
                // LoginAttempt's constructor throws AuthException for a blank email or password
                // before any request is made.
                LoginAttempt login = CreateLoginAttempt();
                await Authenticate(login);
                CheckLogin(login);
            }
            catch (AuthException ex)
            {
                Fail(ex.Message);
            }
            catch (System.Exception ex)
            {
                //for any other type of exception we show it as an error
                Fail(ex.Message);
            }
            finally
            {
                // Clears the typed password after every attempt, successful or not.
                Password = null;
                IsWorking = false;
                refreshCanExecute();
            }
        }

        private async Task Authenticate(ILoginAttempt login)
        {
            ErrorVisible = false;
            // IsWorking is set before the refresh so each command's CanExecute reads false and the
            // buttons disable during the request.
            IsWorking = true;
            refreshCanExecute();
            // MainVM.Api must be set; LoginAttempt and the SSO attempts throw
            // ArgumentNullException on a null helper.
            await login.Authenticate(MainVM.Api);
        }

        /// <summary>
        /// Command re-queries CanExecute only on ChangeCanExecute, so this runs after each
        /// IsWorking change that should affect the buttons.
        /// </summary>
        private void refreshCanExecute()
        {
            (LoginCommand as Command).ChangeCanExecute();
            (FBLoginCommand as Command).ChangeCanExecute();
            (GLoginCommand as Command).ChangeCanExecute();
            (ALoginCommand as Command).ChangeCanExecute();
        }

        private void CheckLogin(ILoginAttempt login)
        {
            // SaveLogin is reached only when AuthSucceeded is true, which its own check also
            // requires.
            if (login.AuthSucceeded)
            {
                //save the login properties
                MainVM.SaveLogin(login);
                Proceed();
            }
            else
                Fail(login.AuthError);
        }


        /// <summary>
        /// Leaves the commands as they are; the callers' finally blocks refresh them.
        /// </summary>
        private void Fail(string authError)
        {
            ErrorMsg = authError;
            ErrorVisible = true;
            IsWorking = false;
        }

        public void CheckLogin()
        {
            //this is called on first access of the page to see if the user is already logged in
            //so we can auto-proceed to the home screen if they have an active login

            if (IsWorking) //probably kick back in case we're already logging in
                return;


            // Requires a positive AccountID plus non-blank ApiKey and IDX.
            if (!MainVM.IsLoggedIn())
                return;

            //we have a valid login, let's proceed to home...
            Proceed();
        }

        private void Proceed()
        {
            Succeeded(this, new EventArgs());
        }
    }
}
