using Gardalor.Config;
using Gardalor.GUI;
using Xunit;

namespace Gardalor.Tests
{
    public class ToolPanelTests
    {
        [Fact]
        public void CloudPersonalAreaIsOnlyForAUnionUserSignedInThroughTheCloud()
        {
            var authentication = new UserAuthenticationService();
            var cloudInfo = new CloudUserConnectionInformationProvider(authentication);

            authentication.SetAuthenticated(new ConnectionData { User = new User { Name = "union", IsUnionUser = true } }, AuthenticationMode.Cloud);
            Assert.True(cloudInfo.IsUserAuthorizedInCloud());
            Assert.True(cloudInfo.IsUnionCloudUser());

            authentication.SetAuthenticated(new ConnectionData { User = new User { Name = "cloud" } }, AuthenticationMode.Cloud);
            Assert.True(cloudInfo.IsUserAuthorizedInCloud());
            Assert.False(cloudInfo.IsUnionCloudUser());

            authentication.SetAuthenticated(new ConnectionData { User = new User { Name = "union", IsUnionUser = true } }, AuthenticationMode.LocalServer);
            Assert.False(cloudInfo.IsUserAuthorizedInCloud());
            Assert.False(cloudInfo.IsUnionCloudUser());
        }
    }
}
