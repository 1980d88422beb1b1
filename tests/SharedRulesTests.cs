/*
 * Tests the shared rules for export keys, sign-up validation, token decoding, JSON escaping and
 * the small mobile models by calling them directly and checking results and error messages. Each
 * test builds its own values. The export-key test sets an environment variable for a moment and
 * always clears it again, so the tests share no state.
 */
using System;
using System.Text;
using Dalvaren.Shared;
using Dalvaren.Shared.Auth;
using Dalvaren.Shared.JSON;
using Dalvaren.Shared.Utility;
using Xunit;

namespace Dalvaren.Tests
{
    public class SharedRulesTests
    {
        [Fact]
        public void ExportKey_FreshKeyParsesToItsAccount_ExpiredAndForgedKeysAreRefused()
        {
            // Create followed by Parse is a round trip: the key gives back the account number 42
            // as Data.
            var fresh = ExportKey.Parse(ExportKey.Create(42));
            Assert.True(fresh.Success);
            Assert.Equal(42, fresh.Data);

            // The key text is built by hand as ticks, a semicolon and the account, then encrypted,
            // so Parse gets a well-formed key whose time is sixteen minutes old.
            var old = DateTime.UtcNow.AddMinutes(-16).Ticks;
            var expired = ExportKey.Parse(Cryptography.Encrypt($"{old};42"));
            Assert.False(expired.Success);
            Assert.Equal("Token Expired", expired.Message);

            // This is plain Base64 that never went through Encrypt, so it is expected to come back
            // as "Invalid Token" rather than as an expiry.
            var forged = ExportKey.Parse(Convert.ToBase64String(Encoding.UTF8.GetBytes("42;42;42")));
            Assert.False(forged.Success);
            Assert.Equal("Invalid Token", forged.Message);

            // A current time with a non-numeric account is refused with a message rather than an
            // exception.
            var badAccount = ExportKey.Parse(Cryptography.Encrypt($"{DateTime.UtcNow.Ticks};abc"));
            Assert.Equal("Invalid Token", badAccount.Message);
            // Decrypt gives null for text that is not a key, and does not throw.
            Assert.Null(Cryptography.Decrypt("not a key"));

            // A key made under a different DALVAREN_EXPORT_KEY value must not parse once the
            // variable is cleared; the finally block clears it even when Create throws, so later
            // tests see it unset.
            Environment.SetEnvironmentVariable("DALVAREN_EXPORT_KEY", "OTHERKEY");
            string otherDeployment;
            try { otherDeployment = ExportKey.Create(42); }
            finally { Environment.SetEnvironmentVariable("DALVAREN_EXPORT_KEY", null); }
            Assert.False(ExportKey.Parse(otherDeployment).Success);
        }

        [Fact]
        public void SignUpFieldsValidate_EnforcesEachRuleInOrder()
        {
            // ThrowsAny accepts any exception type, and the helper returns only its message, so
            // the tests check wording and not the type.
            string Fails(SignUpFieldsJSON f) => Assert.ThrowsAny<Exception>(() => f.Validate()).Message;

            // Each case fills in only what it needs to pass the earlier checks, which pins the
            // order: account type, then industry, then single sign-on, then terms.
            Assert.Equal("Please select either Personal or Professional", Fails(new SignUpFieldsJSON { AccountType = "N", TermsOptIn = true }));
            Assert.Equal("Please select your industry", Fails(new SignUpFieldsJSON { AccountType = "B", TermsOptIn = true }));
            // An IndustryID of 0 counts as not selected, the same as leaving it unset.
            Assert.Equal("Please select your industry", Fails(new SignUpFieldsJSON { AccountType = "B", IndustryID = 0, TermsOptIn = true }));
            Assert.Equal("Professional accounts cannot use Single Sign-on",
                Fails(new SignUpFieldsJSON { AccountType = "B", IndustryID = 3, SSO = new SSOJSON(), TermsOptIn = true }));
            Assert.Equal("Must accept Dalvaren Terms and Conditions", Fails(new SignUpFieldsJSON { AccountType = "P" }));

            // Both passing forms return without throwing: a personal account may use single
            // sign-on, and a professional account with an industry may not.
            new SignUpFieldsJSON { AccountType = "P", SSO = new SSOJSON(), TermsOptIn = true }.Validate();
            new SignUpFieldsJSON { AccountType = "B", IndustryID = 3, TermsOptIn = true }.Validate();
        }

        [Fact]
        public void JwtTokenDecode_ReadsHeaderAndPayloadFromBase64Url()
        {
            // Builds base64url: standard Base64 with the '=' padding removed and '+' and '/'
            // swapped, so Decode has to undo both.
            static string Part(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            // The third segment is not valid Base64, and Decode is still expected to read the
            // first two segments.
            var token = JwtToken.Decode(Part("{\"alg\":\"RS256\"}") + "." + Part("{\"email\":\"a~?@b.example\",\"sub\":\"001\"}") + ".sig");

            Assert.Equal("RS256", token.Header["alg"]);
            Assert.Equal("a~?@b.example", token.Payload["email"]);
            Assert.Null(JwtToken.Decode(null));
            // A null token gives null, but a token with no dots throws FormatException.
            Assert.Throws<FormatException>(() => JwtToken.Decode("no-dots"));
        }

        [Fact]
        public void BaseJSONToJSONString_EscapesForScriptsUnlessAskedNot()
        {
            var sso = new SSOJSON { IdToken = "<b>it's</b>" };

            Assert.Contains("\\\"IdToken\\\":\\\"\\\\u003cb\\\\u003eit\\\\u0027s", sso.ToJSONString());
            Assert.Contains("\"IdToken\":\"\\u003cb\\u003eit\\u0027s", sso.ToJSONString(false));
        }
    }
}

namespace Dalvaren.Tests
{
    using System.Collections.Generic;
    using Dalvaren.Shared.JSON.Auth.Apple;
    using Dalvaren.Shared.JSON.SummaryEvent;

    public class SharedModelRulesTests
    {
        [Fact]
        public void Percentages_TruncateAndGiveZeroWithoutATotal()
        {
            // The percentages are truncated: 2 of 3 gives 66, not 67, and 7 of 9 gives 77.
            var ev = new MobileEventJSON { TicketsSold = 2, TicketsTotalQty = 3, CheckinYes = 7, CheckinTotal = 9 };
            Assert.Equal((66, 77), (ev.TicketsPct, ev.CheckinPct));
            // When the total is zero, the percentage is 0 instead of a division by zero.
            Assert.Equal((0, 0), (new MobileEventJSON { TicketsSold = 4 }.TicketsPct, new MobileEventJSON { CheckinYes = 1 }.CheckinPct));

            // A ticket takes its percentage from SoldQty over AvailableQty: 5 of 10 gives 50, and
            // 1 of 3 gives 33.
            var ticket = new MobileTicketJSON { SoldQty = 5, AvailableQty = 10, CheckinYes = 1, CheckinTotal = 3 };
            Assert.Equal((50, 33), (ticket.TicketsPct, ticket.CheckinPct));
            Assert.Equal(0, new MobileTicketJSON { SoldQty = 5 }.TicketsPct);
        }

        [Fact]
        public void IsCurrent_UntilSevenDaysAfterTheEvent()
        {
            // A negative daysAgo puts the event in the future. Dates are counted from the local
            // day, so an event counts as current up to seven days after it and not on the eighth.
            bool Current(int daysAgo) => new MobileEventListEventJSON { EventDate = DateTime.Now.Date.AddDays(-daysAgo) }.IsCurrent;
            Assert.True(Current(-30));
            Assert.True(Current(0));
            Assert.True(Current(7));
            Assert.False(Current(8));
        }

        [Fact]
        public void TimezoneOffset_KeepsWholeSignedHours()
        {
            // Offsets keep whole hours with a sign, "+0" included; Kolkata's +5:30 becomes "+5",
            // and Etc/GMT+3 means three hours behind UTC, so it gives "-3".
            Assert.Equal("+0", new TimezoneJSON("UTC").TimeZoneOffset);
            Assert.Equal("+5", new TimezoneJSON("Asia/Kolkata").TimeZoneOffset);
            Assert.Equal("-3", new TimezoneJSON("Etc/GMT+3").TimeZoneOffset);
            // An unknown zone id makes the constructor throw.
            Assert.Throws<TimeZoneNotFoundException>(() => new TimezoneJSON("Nowhere/Else"));
        }

        [Fact]
        public void Returns_DictionarySetRemoveAndToBaseReturn()
        {
            // Set and Remove return the same object so calls can chain, and removing a missing key
            // does nothing.
            var dict = new DictionaryReturn<int>(true).Set("a", 1).Set("b", 2).Remove("a").Remove("missing");
            Assert.Equal(new Dictionary<string, int> { ["b"] = 2 }, dict.Data);
            // Setting a key that already exists replaces its value.
            Assert.Equal(3, dict.Set("b", 3).Data["b"]);

            // ToBaseReturn keeps Success and Message, drops Data, and gives an object whose
            // runtime type is exactly BaseReturn.
            var plain = new DataReturn<int>(false, "Token Expired", 42).ToBaseReturn();
            Assert.Equal((typeof(BaseReturn), false, "Token Expired"), (plain.GetType(), plain.Success, plain.Message));
        }

        [Fact]
        public void SmallModelRules_AdDataCardLocationAndAppleResponse()
        {
            // A blank first value with a null second counts as no ad data, while a second value on
            // its own is enough.
            Assert.False(new AdDataJSON(" ", null).HasAdData());
            Assert.True(new AdDataJSON(null, "spring").HasAdData());

            var location = new CardLocationJSON { URL = "  https://maps.example/a \n" };
            // CleanUp trims the surrounding spaces and the newline, and on a location with no URL
            // it must not throw.
            location.CleanUp();
            Assert.Equal("https://maps.example/a", location.URL);
            new CardLocationJSON().CleanUp();

            // The response's snake_case keys, error included, map onto the properties.
            var response = Auth_Response.FromJSON("{\"id_token\":\"a.b.c\",\"access_token\":\"at\",\"refresh_token\":\"rt\",\"error\":\"invalid_grant\"}");
            Assert.Equal(("a.b.c", "at", "rt", "invalid_grant"), (response.ID_Token, response.Access_Token, response.Refresh_Token, response.Err));
        }
    }
}
