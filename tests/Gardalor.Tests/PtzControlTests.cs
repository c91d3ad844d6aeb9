using System;
using Gardalor.GUI;
using Gardalor.IpDevices;
using Gardalor.IpDevices.PTZ;
using Gardalor.RealTimeFrameProviding;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class PtzControlTests
    {
        private static readonly Guid ParkingId = Guid.Parse("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");
        private static readonly Guid EntranceId = Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e");

        [Fact]
        public void PanelCommandsDriveTheChannelsPtzDeviceWhichReportsItsFunctions()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            RealTimeCameraChannel channel = server.RtChannelsProvider.GetRealTimeCameraChannel(ParkingId);
            var preparer = new PtzCommandPreparer(PtzPriorityLevel.Normal, Guid.NewGuid(), ParkingId);
            preparer.CommandPrepared += command => channel.SendPtzCommand(command);
            channel.PtzEventReceived += ptzEvent => preparer.SetCapabilities(((RawChEv_PtzCapabilities)ptzEvent).Capabilities);
            PtzDevice device = server.PtzDevices[ParkingId];

            preparer.QueryPtzCapabilities();
            preparer.StartMove(20, -10);
            Assert.Equal((20, -10), (device.PanSpeed, device.TiltSpeed));
            preparer.StartZoom(30);
            preparer.StopCameraMove();
            preparer.SwitchInfraredLight();
            preparer.SetPreset(4);

            Assert.True(preparer.Capabilities.ContiniousZoomSupports);
            Assert.False(preparer.Capabilities.ManualFocusSupports);
            Assert.Equal((0, 0, 30), (device.PanSpeed, device.TiltSpeed, device.ZoomSpeed));
            Assert.True(device.IsInfraredLightOn);
            Assert.Equal(4, device.Preset);
            Assert.Equal(ParkingId, device.LastCommand.ChannelId);
            Assert.False(server.RtChannelsProvider.GetRealTimeCameraChannel(EntranceId).SendPtzCommand(new GoHomePtzCommand()));
        }
    }
}
