using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.GUI.Doorphone;
using Gardalor.GUI.Sound;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class TalkBackTransmitterTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");

        [Theory]
        [InlineData(UserType.ServerUser, AuthenticationMode.LocalServer)]
        [InlineData(UserType.ClientCloudUser, AuthenticationMode.Cloud)]
        public void TheDoorphoneViewersParametersPlayTheMicrophoneOnTheDoorphoneInTheCodecTheServerLearntFromIt(UserType userType, AuthenticationMode mode)
        {
            var authentication = new UserAuthenticationService();
            Support.AuthBase.Initialize(authentication);
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, authentication);
            var credentials = new Credentials("127.0.0.1", 8080, NetworkProtocol.Unencrypted, "admin", MD5Helper.MD5HashWithCheckEmpty("admin"), userType, mode);
            // A cloud start takes its configuration from the cloud sign-in, a server login from the server.
            server.ConfigController.SetCommonConfig(mode == AuthenticationMode.Cloud
                ? server.CloudCommonConfigReceiver.ReceiveCommonConfig(credentials).CommonConfig
                : server.ClientLibServicesFabric.CreateSingleUserConfigProvider(new ServerUrls(credentials.GetServerUrls()), credentials.GetAuthInfo())
                    .GetSingleUserConfig(ClientsConfigPriority.NetworkHighLocalLow));
            server.UserAuthenticationController.SaveUserPreferencesSettings(credentials);
            ClientContext.StartupInfo = new StartupInfo(new CommandLineArgs { UserConnectionProtocol = NetworkProtocol.Unencrypted });
            ClientManager.Initialize(server.ConfigController, server.RtChannelsProvider);
            // A fresh start has learnt no codec and made no transmitter yet, so each row asks the codec for itself.
            foreach (string cache in new[] { "DynamicOutputCodecsMapCache", "ChannelsOutputSoundTransmitters" })
                ((IDictionary)typeof(OutputSoundTransmitter).GetField(cache, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();

            OutputSoundTransmitter transmitter = new DoorphoneRtViewerInitParams(null)
            {
                ChannelId = Entrance,
                RealTimeCameraChannel = server.RtChannelsProvider.GetRealTimeCameraChannel(Entrance),
                ServerForChannelResolver = server.ServerForChannelResolver,
                RtChannelsProvider = server.RtChannelsProvider
            }.StartSoundTransmission();
            var watch = Stopwatch.StartNew();
            while (server.RealTimeCameraChannelListener.GetPlayedSound(Entrance).Count == 0 && watch.Elapsed < TimeSpan.FromSeconds(5))
                Thread.Sleep(20);
            transmitter.StopTransmitSound();

            var played = server.RealTimeCameraChannelListener.GetPlayedSound(Entrance);
            Assert.NotEmpty(played);
            Assert.All(played, frame => Assert.IsType<RawG711UFrame>(frame));
            // The capturer hears silence; at 8000 Hz a 20 ms portion is 160 bytes of mu-law silence.
            Assert.All(played, frame => Assert.Equal(Enumerable.Repeat((byte)0xFF, 160), frame.Data.Data.Skip(frame.Data.Offset).Take(frame.Data.Length)));
        }
    }
}
