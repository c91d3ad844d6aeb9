using System.Linq;
using Gardalor.Config;
using Gardalor.GUI;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class ToolPanelUserPermissionTests
    {
        [Fact]
        public void SearchGisAndPlansFollowTheUserGroupRightsAndTheReceivedConfig()
        {
            var authentication = new UserAuthenticationService();
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, authentication);
            var permission = new ToolPanelUserPermission(authentication, server.ConfigController);
            User admin = server.Configuration.Users.Single(u => u.Name == "admin");
            User operatorUser = server.Configuration.Users.Single(u => u.Name == "operator");

            authentication.SetAuthenticated(new ConnectionData { User = admin }, AuthenticationMode.LocalServer);
            Assert.False(permission.IsPlansEnabled());

            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            Assert.True(permission.IsUnifiedSearchEnabled());
            Assert.True(permission.IsGisEnabled());
            Assert.True(permission.IsPlansEnabled());

            authentication.SetAuthenticated(new ConnectionData { User = operatorUser }, AuthenticationMode.LocalServer);
            Assert.False(permission.IsUnifiedSearchEnabled());
            Assert.False(permission.IsGisEnabled());
            Assert.True(permission.IsPlansEnabled());
        }
    }
}
