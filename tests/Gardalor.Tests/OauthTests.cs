using System;
using Gardalor.Email;
using Gardalor.GUI.Oauth2;
using Xunit;

namespace Gardalor.Tests
{
    public class OauthTests
    {
        [Fact]
        public void CodeIsReadFromTheRedirectAddress()
        {
            var code = MailServiceHelper.ParseCodeFromAddress(new Uri("http://localhost:9436/?state=1&code=4%2F0Ab-xyz&scope=email"));

            Assert.Equal("4/0Ab-xyz", code);
        }

        [Fact]
        public void AddressWithoutCodeGivesEmpty()
        {
            Assert.Equal(string.Empty, MailServiceHelper.ParseCodeFromAddress(new Uri("http://localhost:9436/?error=access_denied")));
        }

        [Fact]
        public void CodeIsReadFromTheAddressBehindTheBrowserErrorPage()
        {
            var address = new Uri("res://ieframe.dll/navcancl.htm#http://localhost:9436/?code=abc123");

            Assert.Equal("abc123", MailServiceHelper.ParseCodeFromAddress(address));
        }

        [Fact]
        public void ServiceIsFoundFromTheAddress()
        {
            Assert.Equal(MailService.Gmail, "user@gmail.com".ToMailService());
            Assert.Equal(MailService.Yandex, "user@yandex.ru".ToMailService());
            Assert.Equal(MailService.Other, "user@example.org".ToMailService());
        }

        [Fact]
        public void GmailSettingsKeepThePlaceholderClientId()
        {
            var helper = new MailServiceHelper("user@gmail.com");

            Assert.Equal("GOOGLE_CLIENT_ID_PLACEHOLDER", helper.ClientId);
            Assert.Contains("client_id=GOOGLE_CLIENT_ID_PLACEHOLDER", helper.AuthQuery);
        }

        [Fact]
        public void TokenResponseIsParsed()
        {
            var response = new JSON().DeserializeObj<AccessTokenResponse>("{\"access_token\":\"a\",\"refresh_token\":\"r\",\"expires_in\":\"3600\"}");

            Assert.Equal("a", response.access_token);
            Assert.Equal("3600", response.expires_in);
        }
    }
}
