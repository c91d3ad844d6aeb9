using System;
using System.Linq;
using System.Threading;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.GUI.Gis.OverlaysProvider;
using Gardalor.GUI.Gis.UIObjects;
using Gardalor.RealTimeFrameProviding;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class GisLiveVideoTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");

        [Fact]
        public void AMapCameraFromTheConfigurationCarriesItsChannelWhoseLiveFramesItsViewerGets()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            server.ConfigController.SetCommonConfig(ServerStandInTests.GetConfig(server, ServerStandInTests.Login("admin", "admin")));
            ClientManager.Initialize(server.ConfigController, server.RtChannelsProvider);
            CommonConfig config = ClientManager.Config;

            // As the GIS button builds the map's objects.
            var overlays = new GisOverlaysProvider(config.GisConfig.GisPlan.GetAllSecObjectsFromGisPlan(new ObjectIdPlanIdProvider(config.ChannelsConfig)));
            CameraObjectModel camera = overlays.GisPlanModel.ObjectsModels.OfType<CameraObjectModel>().Single(c => c.ChannelId == Entrance);

            Assert.Equal(Entrance, camera.SecChannel.Id);
            IRawFramesProvider frames = ClientManager.GetClientRealTimeCameraChannel(camera.SecChannel.Id).RawFramesProvider;
            var received = new ManualResetEventSlim();
            frames.NewRawFrame += (s, e) => received.Set();
            frames.Start();
            Assert.True(received.Wait(TimeSpan.FromSeconds(5)));
            frames.Stop();
        }
    }
}
