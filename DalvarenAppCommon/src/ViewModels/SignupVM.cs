/*
 * Drives a sign-up page whose inputs bind straight into one SignUpFieldsJSON object through
 * ref-based SetProperty calls. Choosing an account type switches between hidden, personal and
 * business field groups, and industries and account types come from static lookup lists. Each of
 * the four commands builds an attempt from the subclass, asks for terms and marketing consent if
 * still unanswered, runs fields.Validate, then authenticates; success saves the login in MainVM
 * and raises Succeeded, while an exception or failed attempt becomes a cleaned ErrorMsg. The
 * finally blocks clear IsWorking and re-evaluate the commands.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Dalvaren.AppCommon.API;
using Dalvaren.AppCommon.Model;
using Dalvaren.Shared.JSON;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Dalvaren.AppCommon.ViewModels
{
    public abstract class SignupVM : BaseVM
    {
        /// <summary>
        /// Backing store for most bindable properties below; because they pass its members by ref,
        /// those members are fields, and each change raises PropertyChanged under the property's
        /// own name.
        /// </summary>
        protected SignUpFieldsJSON fields = new SignUpFieldsJSON();

        private string errorMsg;
        private bool errorVisible;

        /// <summary>
        /// Used only to show the consent prompts in _CheckPrereqs.
        /// </summary>
        private readonly Page page;

        /// <summary>
        /// Invoked with a null check, so it may have no subscriber.
        /// </summary>
        public event EventHandler<EventArgs> Succeeded;

        /// <summary>
        /// Copies of the static lists, so changes to these lists leave the shared ones alone.
        /// </summary>
        public List<Industry> Industries { get; private set; } = new List<Industry>(Industry.Industries);

        public List<AccountType> AccountTypes { get; private set; } = new List<AccountType>(AccountType.AccountTypes);

        public string Email
        {
            get { return fields.Email; }
            set
            {
                // CallerMemberName makes the event name Email, not the field's name.
                SetProperty(ref fields.Email, value);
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

        public string First
        {
            get { return fields.First; }
            set
            {
                SetProperty(ref fields.First, value);
            }
        }

        public bool HideFields
        {
            get
            {
                // AccountType.None is the only type with a null Value, so this is true until
                // Personal or Professional is chosen.
                return SelectedAccountType.Value == null;
            }
        }

        public string Last
        {
            get { return fields.Last; }
            set
            {
                SetProperty(ref fields.Last, value);
            }
        }

        public bool? MarketingOptIn
        {
            get { return fields.MarketingOptIn; }
            set
            {
                // Null means not yet answered, which makes _CheckPrereqs ask.
                SetProperty(ref fields.MarketingOptIn, value);
            }
        }

        public string Password
        {
            get { return fields.PW; }
            set
            {
                // Set to null after each email-and-password attempt by _Signup.
                SetProperty(ref fields.PW, value);
            }
        }


        public AccountType SelectedAccountType
        {
            get
            { return AccountType.GetByValue(fields.AccountType); }
            set
            {
                // The value must not be null, since its Value is read; the stored code "P" or "B"
                // is mapped back to the shared instance by GetByValue.
                SetProperty(ref fields.AccountType, value.Value);

                // The four derived visibility properties read the account type, so each is
                // announced here.
                OnPropertyChanged("ShowFields");
                OnPropertyChanged("HideFields");
                OnPropertyChanged("ShowBusinessFields");
                OnPropertyChanged("ShowPersonalFields");
            }
        }

        public Industry SelectedIndustry
        {
            get
            {
                // Null or -1 yields a fresh placeholder, and an unknown ID throws.
                return Industry.GetByValue(fields.IndustryID);
            }
            set
            {
                // Choosing the placeholder stores -1, which GetByValue maps back to a placeholder.
                SetProperty(ref fields.IndustryID, value.Value);
            }
        }

        public bool ShowBusinessFields
        {
            get
            {
                // Reference comparison works because GetByValue returns the static Personal and
                // Professional instances.
                return SelectedAccountType == AccountType.Professional;
            }
        }

        public bool ShowPersonalFields
        {
            get
            {
                return SelectedAccountType == AccountType.Personal;
            }
        }

        public bool ShowFields
        {
            get
            {
                return SelectedAccountType.Value != null;
            }
        }

        public bool TermsOptIn
        {
            get { return fields.TermsOptIn; }
            set
            {
                SetProperty(ref fields.TermsOptIn, value);
            }
        }




        protected SignupVM(MainVM main, Page pg)
        {
            this.MainVM = main;
            this.page = pg;
        }

        private ICommand aSignupCommand, fbSignupCommand, gSignupCommand, signupCommand;

        /// <summary>
        /// Each command is built once, so refreshing CanExecute reaches the instance a view bound.
        /// </summary>
        public ICommand ASignupCommand
        {
            get
            {
                return aSignupCommand ??= new Command(async () => await _SSOSignup(SSOJSON.Providers.APPLE)
                    , () => IsNotWorking);
            }
        }

        public ICommand FBSignupCommand
        {
            get
            {
                return fbSignupCommand ??= new Command(async () => await _SSOSignup(SSOJSON.Providers.FACEBOOK)
                    , () => IsNotWorking);
            }
        }

        public ICommand GSignupCommand
        {
            get
            {
                return gSignupCommand ??= new Command(async () => await _SSOSignup(SSOJSON.Providers.GOOGLE)
                    , () => IsNotWorking);
            }
        }

        public ICommand SignupCommand
        {
            get
            {
                return signupCommand ??= new Command(async () => await _Signup(),
                    () => IsNotWorking);
            }
        }

        protected abstract SSOSignupAttempt CreateSSOSignupAttempt(SSOJSON.Providers provider);
        protected abstract SignupAttempt CreateSignupAttempt();

        private async Task _Authenticate(ISignupAttempt login)
        {
            ErrorVisible = false;
            // IsWorking is raised before the prompts, but the commands are refreshed only after
            // the prompts and validation pass; if either throws, the caller's finally block
            // refreshes them.
            IsWorking = true;
            // The consent prompts come first, so an unaccepted terms switch asks rather than fails.
            await _CheckPrereqs();
            // Runs after the prompts, so the consent values they store are already in fields; any
            // exception it throws is shown through _Fail.
            fields.Validate();
            _refreshCanExecute();
            // MainVM.Api must be set; the attempt posts through it.
            await login.Authenticate(MainVM.Api);
        }

        private void _CheckLogin(ISignupAttempt login)
        {
            // The response is copied into MainVM before Succeeded fires, so a handler sees
            // IsLoggedIn true unless the response lacked an ID, key or IDX.
            if (login.AuthSucceeded)
            {
                //save the login properties
                MainVM.SaveLogin(login);
                _Proceed();
            }
            else
                _Fail(login.AuthError);
        }

        private async Task _CheckPrereqs()
        {
            if (!TermsOptIn)
            {
                bool accepted = await page.DisplayAlert("Dalvaren Terms and Conditions", "I have read and accept Dalvaren's terms and conditions", "Yes", "No");
                // Declining throws, and the message reaches ErrorMsg through the caller's catch;
                // TermsOptIn stays false, so the prompt returns on the next attempt.
                if (!accepted)
                    throw new Exception("You cannot use Dalvaren without accepting our terms and conditions");

                TermsOptIn = accepted;
            }

            if (!MarketingOptIn.HasValue)
            {
                bool accepted = await page.DisplayAlert("Opt-In to Offers", "Would you like to receive periodic updates/offer emails?", "Yes", "No");
                // Either answer is stored, so this prompt does not appear again while the value is
                // non-null.
                MarketingOptIn = accepted;
            }
        }

        /// <summary>
        /// Removes HTML tags and &amp;nbsp; then collapses whitespace runs: "&lt;p&gt;Email
        /// already &lt;b&gt;used&lt;/b&gt;&lt;/p&gt;" becomes "Email already used".
        /// </summary>
        private void _Fail(string authError)
        {
            //clean the error messages
            string clean = Regex.Replace(authError, @"<[^>]+>|&nbsp;", "");
            clean = Regex.Replace(clean, @"\s{2,}", " ");

            ErrorMsg = clean;
            ErrorVisible = true;
            // Commands are not refreshed here; the callers' finally blocks do that.
            IsWorking = false;
        }

        private void _Proceed()
        {
            Succeeded?.Invoke(this, new EventArgs());
        }

        private void _refreshCanExecute()
        {
            (SignupCommand as Command).ChangeCanExecute();
            (FBSignupCommand as Command).ChangeCanExecute();
            (GSignupCommand as Command).ChangeCanExecute();
            (ASignupCommand as Command).ChangeCanExecute();
        }

        private async Task _Signup()
        {
            try
            {
                // Constructing the attempt throws AuthException for a blank email or password in
                // the fields it is given, before any prompt appears.
                SignupAttempt login = CreateSignupAttempt();
                await _Authenticate(login);
                _CheckLogin(login);
            }
            catch (AuthException ex)
            {
                _Fail(ex.Message);
            }
            catch (System.Exception ex)
            {
                //for any other type of exception we show it as an error
                _Fail(ex.Message);
            }
            finally
            {
                // Clears fields.PW through the property, raising PropertyChanged for Password.
                Password = null;
                IsWorking = false;
                _refreshCanExecute();
            }
        }

        /// <summary>
        /// Unlike _Signup, this path leaves Password alone in finally.
        /// </summary>
        private async Task _SSOSignup(SSOJSON.Providers provider)
        {
            try
            {
                // Runs the same prompts and validation as _Signup, then waits for the provider's
                // flow.
                SSOSignupAttempt login = CreateSSOSignupAttempt(provider);
                await _Authenticate(login);
                _CheckLogin(login);
            }
            catch (System.Exception ex)
            {
                _Fail(ex.Message);
            }
            finally
            {
                IsWorking = false;
                _refreshCanExecute();
            }
        }

        public void CheckLogin()
        {
            //this is called on first access of the page to see if the user is already logged in
            //so we can auto-proceed to the home screen if they have an active signup

            if (IsWorking) //probably kick back in case we're already signing up
                return;


            // Returns without raising Succeeded unless AccountID, ApiKey and IDX are all present
            // and valid.
            if (!MainVM.IsLoggedIn())
                return;

            //we have a valid signup, let's proceed to home...
            _Proceed();
        }

        /// <summary>
        /// Setting the type also announces the dependent visibility properties.
        /// </summary>
        public void clickPersonal()
        {
            SelectedAccountType = AccountType.Personal;
        }

        public void clickBusiness()
        {
            SelectedAccountType = AccountType.Professional;
        }

        /// <summary>
        /// One selectable industry; Value is the ID stored in fields.IndustryID.
        /// </summary>
        public class Industry
        {
            public string Name;
            public int Value;

            /// <summary>
            /// Filled on first access to Industries and shared by every SignupVM.
            /// </summary>
            private static List<Industry> _industries = new List<Industry>();

            public static List<Industry> Industries
            {
                get
                {
                    // The fill is keyed on an empty list, and nothing in this class clears it, so
                    // it fills once.
                    _EnsureIndustries();
                    return _industries;
                }
            }

            public Industry(string title, int value)
            {
                Name = title;
                Value = value;
            }

            internal static Industry GetByValue(int? industryID)
            {
                // Null and -1 both mean nothing is chosen and return a new placeholder, not a list
                // member.
                if (!industryID.HasValue)
                    return new Industry("Select an industry...", -1);

                if (industryID.Value == -1)
                    return new Industry("Select an industry...", -1);

                // Lookup is by Value, not by list position: 17 finds "Direct Sales", the third
                // entry.
                Industry industry = Industries.Find(i => i.Value == industryID.Value);
                if (industry == null)
                    throw new Exception(String.Format("Industry not found for value {0}", industryID));

                return industry;
            }

            private static void _EnsureIndustries()
            {
                // List order is the order written here, alphabetical by name rather than by Value.
                if (_industries.Count == 0)
                {
                    _industries.Add(new Industry("Association", 1));
                    _industries.Add(new Industry("Corporate", 2));
                    _industries.Add(new Industry("Direct Sales", 17));
                    _industries.Add(new Industry("Education", 13));
                    _industries.Add(new Industry("Event Planner - Corporate", 4));
                    _industries.Add(new Industry("Event Planner - Wedding", 15));
                    _industries.Add(new Industry("Event Planner - Third Party", 16));
                    _industries.Add(new Industry("Financial Services", 5));
                    _industries.Add(new Industry("Government", 6));
                    _industries.Add(new Industry("Healthcare", 7));
                    _industries.Add(new Industry("Hospitality", 8));
                    _industries.Add(new Industry("Marketing", 9));
                    _industries.Add(new Industry("Non - Profit", 10));
                    _industries.Add(new Industry("Real Estate", 11));
                    _industries.Add(new Industry("Sustainability", 3));
                    _industries.Add(new Industry("Tech", 12));
                    _industries.Add(new Industry("Vineyard / Brewery / Distillery", 18));
                    _industries.Add(new Industry("Other", 14));
                }
            }

            public override string ToString()
            {
                // Gives the text used when the object is rendered as a string.
                return Name;
            }
        }

        /// <summary>
        /// Account kinds as shared instances; Value is the code stored in fields.AccountType.
        /// </summary>
        public class AccountType
        {
            public static readonly AccountType Personal = new AccountType("Personal", "P");
            public static readonly AccountType Professional = new AccountType("Professional", "B");

            /// <summary>
            /// Placeholder for no choice; its null Value drives HideFields and ShowFields, and it
            /// is left out of AccountTypes.
            /// </summary>
            public static readonly AccountType None = new AccountType("Personal or Professional", null);

            public string Name;
            public string Value;

            private static List<AccountType> _accountTypes = new List<AccountType>();

            public static List<AccountType> AccountTypes
            {
                get
                {
                    _EnsureAccountTypes();
                    return _accountTypes;
                }
            }

            public AccountType(string title, string value)
            {
                Name = title;
                Value = value;
            }

            internal static AccountType GetByValue(string accountType)
            {
                // Null, empty or whitespace maps to None; any code other than "P" or "B" throws.
                if (String.IsNullOrWhiteSpace(accountType))
                    return AccountType.None;

                switch (accountType)
                {
                    case "P":
                        return Personal;
                    case "B":
                        return Professional;
                    default:
                        throw new Exception("Invalid AccountType Value " + accountType);
                }
            }

            private static void _EnsureAccountTypes()
            {
                if (_accountTypes.Count == 0)
                {
                    // Only the two real types are offered; None is reached only through
                    // GetByValue.
                    _accountTypes.Add(Personal);
                    _accountTypes.Add(Professional);
                }
            }

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
