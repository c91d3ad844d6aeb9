using System;
using System.Reflection;
using Gardalor.ClientServer;
using Gardalor.CloudIntegration.Common;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.GUI.Authentication.Cloud;
using GUISDK;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    public class GuiModuleTests
    {
        [Fact]
        public void ModuleServicesAreMadeOnceFromWhatTheStartRegistered()
        {
            var locator = new ServiceLocator();
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            locator.RegisterService<ICommonConfigController>(server.ConfigController);
            locator.RegisterService(new CloudSingleUserCommonConfigProvider(null));
            new GuiModule().RegisterServices(locator, null);

            var authenticator = locator.GetService<IClientCloudAuthenticator>();
            Assert.IsType<ClientCloudAuthenticator>(authenticator);
            Assert.Same(authenticator, locator.GetService<IClientCloudAuthenticator>());
            using ((IDisposable)locator.GetService<IGlobalRenderService>())
            {
            }

            var error = Assert.Throws<TargetInvocationException>(() => locator.GetService<ISdkGuiFabric>());
            Assert.Equal("archiveFramesReceiverFabric", ((ArgumentNullException)error.InnerException).ParamName);

            locator.RegisterService<IArchiveFramesReceiverFabric>(server.ArchiveFramesReader);
            locator.RegisterService(server.ChannelsConfigReader);
            locator.RegisterService<IMultiServerConfigReader>(new MultiServerConfigReader(server.ConfigController));
            Assert.IsType<SdkGuiFabric>(locator.GetService<ISdkGuiFabric>());
        }
    }
}
