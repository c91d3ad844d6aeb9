using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class LiveFramesTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
        private static readonly Guid Parking = new Guid("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");

        [Fact]
        public void ChannelPlaysItsFileOfJpegImagesInTurnUntilItsLastViewerStopsAndOthersHaveNoVideo()
        {
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            string sourceDirectory = Path.GetDirectoryName(ServerStandInTests.ConfigurationPath);
            foreach (string file in Directory.GetFiles(sourceDirectory, "*.png"))
            {
                File.Copy(file, Path.Combine(directory, Path.GetFileName(file)));
            }

            XDocument configuration = XDocument.Load(ServerStandInTests.ConfigurationPath);
            XElement entrance = configuration.Root.Element("Channels").Elements("Channel").Single(c => (Guid)c.Attribute("id") == Entrance);
            entrance.SetAttributeValue("frames", "entrance.mjpeg");
            entrance.SetAttributeValue("fps", 50);
            string configurationPath = Path.Combine(directory, "ServerConfiguration.xml");
            configuration.Save(configurationPath);

            byte[] first = { 0xFF, 0xD8, 0x01, 0xFF, 0x00, 0x02, 0xFF, 0xD9 };
            byte[] second = { 0xFF, 0xD8, 0x03, 0xFF, 0xD9 };
            File.WriteAllBytes(Path.Combine(directory, "entrance.mjpeg"), new byte[] { 0x00, 0x11 }.Concat(first).Concat(new byte[] { 0x22 }).Concat(second).ToArray());

            var server = new ServerStandIn(configurationPath, new UserAuthenticationService());
            Assert.Null(server.RtChannelsProvider.GetRealTimeCameraChannel(Parking).RawFramesProvider);

            IRawFramesProvider provider = server.RtChannelsProvider.GetRealTimeCameraChannel(Entrance).RawFramesProvider;
            var received = new List<byte[]>();
            var threeFrames = new ManualResetEventSlim();
            provider.NewRawFrame += (sender, e) =>
            {
                lock (received)
                {
                    Assert.IsType<RawMJPEGFrame>(e.Frame);
                    received.Add(e.Frame.Data.GetBytesCopy());
                    if (received.Count == 3)
                    {
                        threeFrames.Set();
                    }
                }
            };
            provider.Start();
            provider.Start();
            provider.Stop();
            Assert.True(threeFrames.Wait(TimeSpan.FromSeconds(5)));
            provider.Stop();

            Assert.Equal(first, received[0]);
            Assert.Equal(second, received[1]);
            Assert.Equal(first, received[2]);
        }
    }
}
