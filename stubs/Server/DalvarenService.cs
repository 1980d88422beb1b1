// Stand-in for the app's web service: accounts, sessions (IDX and API key), push tokens, sign-in
// identities, error reports and payments, all kept in memory. Each request is printed as one line once it is answered.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Dalvaren.Shared;
using Dalvaren.Shared.Auth;
using Dalvaren.Shared.JSON;
using Dalvaren.Shared.Mobile;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dalvaren.Stubs.Server
{
    public class Account
    {
        public int AccountID;
        public string Email, PW, AccountType, First, Last, Phone, Language, Country, UA;
        public int? IndustryID;
        public bool? MarketingOptIn;
        public AdDataJSON AdData;
        public SSOJSON.Providers Provider;
        public List<string> PushTokens = new List<string>();
    }

    public class Session
    {
        public int AccountID;
        public string IDX, ApiKey;
    }

    public class Payment
    {
        public string PaymentID, Status, Message, TransactionID;
    }

    public class DalvarenService
    {
        public WebApplication App { get; private set; }
        public string BaseUrl { get; private set; }

        public readonly List<Account> Accounts = new List<Account>();
        public readonly ConcurrentDictionary<string, Session> Sessions = new ConcurrentDictionary<string, Session>();
        public readonly ConcurrentDictionary<string, (SSOJSON.Providers Provider, string Email)> SignInTokens = new ConcurrentDictionary<string, (SSOJSON.Providers, string)>();
        public readonly ConcurrentQueue<AppleAccount> AppleAccounts = new ConcurrentQueue<AppleAccount>();
        public readonly ConcurrentQueue<MobileError> Errors = new ConcurrentQueue<MobileError>();
        public readonly ConcurrentDictionary<string, Payment> Payments = new ConcurrentDictionary<string, Payment>();

        /// <summary>
        /// Starts the service on the given address (port 0 takes a free one) and returns once it listens.
        /// </summary>
        public static DalvarenService Start(string url)
        {
            var service = new DalvarenService();
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            service.App = builder.Build();
            service._Map(service.App);
            service.App.StartAsync().GetAwaiter().GetResult();
            var address = service.App.Services.GetService(typeof(IServer)) is IServer server
                ? server.Features.Get<IServerAddressesFeature>().Addresses.First() : url;
            service.BaseUrl = address.TrimEnd('/') + "/";
            return service;
        }

        public Task StopAsync() => App.StopAsync();

        void _Map(WebApplication app)
        {
            app.Use(async (context, next) =>
            {
                context.Request.EnableBuffering();
                var body = await new StreamReader(context.Request.Body).ReadToEndAsync();
                context.Request.Body.Position = 0;
                await next();
                Console.WriteLine($"[server] {context.Request.Method} {context.Request.Path}{context.Request.QueryString} {body} -> {context.Response.StatusCode}");
            });

            const string api = "/api/v1/";
            _Post(app, api + "mobile/signup", (body, context) => _Signup(body, context, sso: false));
            _Post(app, api + "mobile/login", _Login);
            _Post(app, api + "mobile/loginSSO", _LoginSSO);
            _Post(app, api + "mobile/signupSSO", (body, context) => _Signup(body, context, sso: true));
            _Post(app, api + "mobile/RegisterAppleASSO", (body, _) =>
            {
                AppleAccounts.Enqueue(body.ToObject<AppleAccount>());
                return new BaseReturn(true);
            });
            _Post(app, api + "mobile/logout", (body, _) =>
            {
                Sessions.TryRemove((string)body["IDX"] ?? "", out var _);
                return new BaseReturn(true);
            });
            _Post(app, api + "mobile/refreshkey", (body, _) => _NewKey(body));
            _Post(app, api + "customer/revalidateidx", (body, _) => _NewKey(body));
            _Post(app, api + "mobile/getloginurl", _GetLoginUrl);
            _Post(app, api + "mobile/registerpushtoken", _RegisterPushToken);
            _Post(app, api + "mobile/error", (body, _) =>
            {
                var error = body.ToObject<MobileError>();
                Errors.Enqueue(error);
                Console.WriteLine($"[server] error reported: {error.Message} (account {error.AccountID}, severity {error.Severity}) {error.Notes}");
                return new BaseReturn(true);
            });
            _Post(app, api + "mobile/forgotpassword", (body, _) =>
            {
                var email = (string)body["Email"];
                return _FindByEmail(email) != null
                    ? new BaseReturn(true, $"A link to reset your password was sent to {email}")
                    : new BaseReturn(false, $"No account was found for {email}");
            });
            _Post(app, api + "mobile/processiap", _ProcessIap);

            app.MapGet(api + "mobile/GetAuth", (HttpContext context) =>
            {
                var query = context.Request.Query;
                string email = query["login_hint"];
                if (string.IsNullOrWhiteSpace(email))
                    return Results.Redirect("gvmobileappauth://#err=" + Uri.EscapeDataString("The sign-in service was given no account"));

                Enum.TryParse<SSOJSON.Providers>(query["provider"], true, out var provider);
                var token = _NewSecret();
                SignInTokens[token] = (provider, email);
                return Results.Redirect("gvmobileappauth://#access_token=" + token);
            });

            app.MapGet("/user/export.ashx", (HttpContext context) =>
            {
                var key = ExportKey.Parse(context.Request.Query["key"].ToString());
                var account = key.Success ? Accounts.FirstOrDefault(a => a.AccountID == key.Data) : null;
                if (account == null)
                    return Results.Text(key.Success ? "No such account" : key.Message, statusCode: 403);

                var csv = "AccountID,Email,First,Last,AccountType,Export\n"
                    + $"{account.AccountID},{account.Email},{account.First},{account.Last},{account.AccountType},{context.Request.Query["type"]}\n";
                return Results.Text(csv, "text/csv");
            });
        }

        static void _Post(WebApplication app, string path, Func<JToken, HttpContext, BaseReturn> handle)
        {
            app.MapPost(path, async (HttpContext context) =>
            {
                var text = await new StreamReader(context.Request.Body).ReadToEndAsync();
                var body = JToken.Parse(string.IsNullOrWhiteSpace(text) ? "{}" : text);
                BaseReturn answer;
                lock (app)
                    answer = handle(body, context);
                return Results.Content(JsonConvert.SerializeObject(answer), "application/json");
            });
        }

        /// <summary>mobile/signup (email and password) and mobile/signupSSO (a sign-in token that names the email).</summary>
        BaseReturn _Signup(JToken body, HttpContext context, bool sso)
        {
            var fields = body.ToObject<SignUpFieldsJSON>();
            try
            {
                fields.Validate();
            }
            catch (Exception ex)
            {
                return new MobileReturnLogin(false, ex.Message);
            }
            if (!sso)
                return string.IsNullOrWhiteSpace(fields.PW) ? new MobileReturnLogin(false, "Password cannot be blank")
                    : _CreateAndSignIn(fields, fields.Email, SSOJSON.Providers.None, context);
            if (fields.SSO == null || !SignInTokens.TryRemove(fields.SSO.IdToken ?? "", out var identity) || identity.Provider != fields.SSO.Provider)
                return new MobileReturnLogin(false, "The sign-in could not be verified");
            return _CreateAndSignIn(fields, identity.Email, identity.Provider, context);
        }

        BaseReturn _CreateAndSignIn(SignUpFieldsJSON fields, string email, SSOJSON.Providers provider, HttpContext context)
        {
            if (string.IsNullOrWhiteSpace(email))
                return new MobileReturnLogin(false, "Email cannot be blank");
            if (_FindByEmail(email) != null)
                return new MobileReturnLogin(false, $"An account already exists for <b>{email}</b>. Please sign in instead.");

            var account = new Account
            {
                AccountID = Accounts.Count + 1,
                Email = email,
                PW = fields.PW,
                AccountType = fields.AccountType,
                IndustryID = fields.IndustryID,
                First = fields.First,
                Last = fields.Last,
                Phone = fields.Phone,
                MarketingOptIn = fields.MarketingOptIn,
                Language = fields.Language,
                Country = fields.Country,
                UA = fields.UA,
                AdData = fields.AdData,
                Provider = provider
            };
            Accounts.Add(account);
            return _SignIn(account, context);
        }

        BaseReturn _Login(JToken body, HttpContext context)
        {
            var account = _FindByEmail((string)body["Email"]);
            if (account == null || account.PW == null || account.PW != (string)body["PW"])
                return new MobileReturnLogin(false, "Invalid email or password");
            return _SignIn(account, context);
        }

        BaseReturn _LoginSSO(JToken body, HttpContext context)
        {
            var sso = body.ToObject<SSOJSON>();
            if (!SignInTokens.TryRemove(sso.IdToken ?? "", out var identity) || identity.Provider != sso.Provider)
                return new MobileReturnLogin(false, "The sign-in could not be verified");

            var account = Accounts.FirstOrDefault(a => a.Provider == identity.Provider && _SameEmail(a.Email, identity.Email));
            if (account == null)
                return new MobileReturnLogin(false, "No account is linked to this sign-in");
            return _SignIn(account, context);
        }

        BaseReturn _SignIn(Account account, HttpContext context)
        {
            var session = new Session { AccountID = account.AccountID, IDX = _NewSecret(), ApiKey = _NewSecret() };
            Sessions[session.IDX] = session;
            return new MobileReturnLogin(true, "", account.AccountID, session.ApiKey, _LoginUrl(context, session), session.IDX);
        }

        BaseReturn _NewKey(JToken body)
        {
            if (!Sessions.TryGetValue((string)body["IDX"] ?? "", out var session) || session.AccountID != (int?)body["AccountID"])
                return new BaseReturn(false, "Your session has ended");
            session.ApiKey = _NewSecret();
            return new BaseReturn(true, session.ApiKey);
        }

        BaseReturn _GetLoginUrl(JToken body, HttpContext context)
        {
            string authorization = context.Request.Headers.Authorization;
            var key = authorization != null && authorization.StartsWith("Basic ") ? authorization.Substring(6) : null;
            var session = Sessions.Values.FirstOrDefault(s => s.ApiKey == key && s.AccountID == (int?)body["AccountID"]);
            return session == null ? new BaseReturn(false, "Not authorized") : new BaseReturn(true, _LoginUrl(context, session));
        }

        BaseReturn _RegisterPushToken(JToken body, HttpContext context)
        {
            var account = Accounts.FirstOrDefault(a => a.AccountID == (int?)body["AccountID"]);
            if (account == null)
                return new BaseReturn(false, "No such account");
            var token = (string)body["Token"];
            if (!account.PushTokens.Contains(token))
                account.PushTokens.Add(token);
            return new BaseReturn(true);
        }

        BaseReturn _ProcessIap(JToken body, HttpContext context)
        {
            var payment = new Payment { PaymentID = (string)body["paymentID"], TransactionID = (string)body["transactionID"], Message = (string)body["message"] };
            payment.Status = payment.TransactionID != null ? "paid" : "cancelled";
            Payments[payment.PaymentID ?? ""] = payment;
            return new BaseReturn(true, $"Payment {payment.PaymentID} {payment.Status}");
        }

        Account _FindByEmail(string email) => Accounts.FirstOrDefault(a => _SameEmail(a.Email, email));

        static bool _SameEmail(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        static string _LoginUrl(HttpContext context, Session session) =>
            $"{context.Request.Scheme}://{context.Request.Host}/user/ssl?idx={session.IDX}";

        static string _NewSecret() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
    }
}
