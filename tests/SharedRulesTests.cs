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
            var fresh = ExportKey.Parse(ExportKey.Create(42));
            Assert.True(fresh.Success);
            Assert.Equal(42, fresh.Data);

            var old = DateTime.UtcNow.AddMinutes(-16).Ticks;
            var expired = ExportKey.Parse(Cryptography.Encrypt($"{old};42"));
            Assert.False(expired.Success);
            Assert.Equal("Token Expired", expired.Message);

            var forged = ExportKey.Parse(Convert.ToBase64String(Encoding.UTF8.GetBytes("42;42;42")));
            Assert.False(forged.Success);
            Assert.Equal("Invalid Token", forged.Message);

            var badAccount = ExportKey.Parse(Cryptography.Encrypt($"{DateTime.UtcNow.Ticks};abc"));
            Assert.Equal("Invalid Token", badAccount.Message);
        }

        [Fact]
        public void SignUpFieldsValidate_EnforcesEachRuleInOrder()
        {
            string Fails(SignUpFieldsJSON f) => Assert.ThrowsAny<Exception>(() => f.Validate()).Message;

            Assert.Equal("Please select either Personal or Professional", Fails(new SignUpFieldsJSON { AccountType = "N", TermsOptIn = true }));
            Assert.Equal("Please select your industry", Fails(new SignUpFieldsJSON { AccountType = "B", TermsOptIn = true }));
            Assert.Equal("Please select your industry", Fails(new SignUpFieldsJSON { AccountType = "B", IndustryID = 0, TermsOptIn = true }));
            Assert.Equal("Professional accounts cannot use Single Sign-on",
                Fails(new SignUpFieldsJSON { AccountType = "B", IndustryID = 3, SSO = new SSOJSON(), TermsOptIn = true }));
            Assert.Equal("Must accept Dalvaren Terms and Conditions", Fails(new SignUpFieldsJSON { AccountType = "P" }));

            new SignUpFieldsJSON { AccountType = "P", SSO = new SSOJSON(), TermsOptIn = true }.Validate();
            new SignUpFieldsJSON { AccountType = "B", IndustryID = 3, TermsOptIn = true }.Validate();
        }

        [Fact]
        public void JwtTokenDecode_ReadsHeaderAndPayloadFromBase64Url()
        {
            static string Part(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            var token = JwtToken.Decode(Part("{\"alg\":\"RS256\"}") + "." + Part("{\"email\":\"a~?@b.example\",\"sub\":\"001\"}") + ".sig");

            Assert.Equal("RS256", token.Header["alg"]);
            Assert.Equal("a~?@b.example", token.Payload["email"]);
            Assert.Null(JwtToken.Decode(null));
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
