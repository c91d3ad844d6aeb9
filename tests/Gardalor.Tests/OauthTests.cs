using System;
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
    }
}
