using System;
using Gardalor.Frames.Sound;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class LiveSoundTests
    {
        private static readonly Guid ServerRoom = Guid.Parse("5db8890d-ad15-4578-a70d-07d12efb56eb");

        [Fact]
        public void ChannelSoundFramesReachThePlayersQueueAndDecodeToTheFilesFormat()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            IRawFramesProvider provider = server.RtChannelsProvider.GetRealTimeCameraChannel(ServerRoom).RawFramesProvider;
            var player = new McSoundPlayer(new FrameDecodingService());
            provider.NewRawFrame += (sender, e) =>
            {
                if (e.Frame.IsSoundFrame())
                {
                    player.SoundQueue.Enqueue(new FrameRef(new RawFrameWrapper(e.Frame)));
                }
            };

            provider.Start();
            FrameRef frame = player.SoundQueue.Dequeue(5000);
            provider.Stop();

            Assert.True(server.Configuration.CommonConfig.ChannelsConfig.GetChannel(ServerRoom).IsSoundOn);
            ImageDecodingResult sound = new FrameDecodingService().GetDecodingFrameProcessor(false).DecodeSoundFrame(frame);
            Assert.Equal(8000, sound.Format.nSamplesPerSec);
            Assert.Equal(40, (int)sound.GetDurationMs());
        }
    }
}
