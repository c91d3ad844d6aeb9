using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Linq;
using Gardalor.Config;
using Gardalor.DecoderService;
using Gardalor.DecodingProviding;
using Gardalor.DecodingSystem;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class LiveFramesDecodingTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");

        private sealed class DecodedFrame
        {
            public DecodedFrameStatus Status;
            public int Width;
            public int Height;
            public byte[] FirstPixel;
        }

        [Fact]
        public void ChannelFramesAreDecodedIntoRgbFramesAndCroppedToTheDigitalZoomRect()
        {
            byte[] frames = CreateJpeg().Concat(CreateJpeg()).ToArray();
            using (var receiver = new OptimalDecodedVideoReceiver())
            {
                IRawFramesProvider provider = StartEntrance(receiver, frames, out List<DecodedFrame> decoded, out ManualResetEventSlim received);
                Assert.True(received.Wait(TimeSpan.FromSeconds(5)));
                DecodedFrame whole = decoded[0];
                Assert.Equal(DecodedFrameStatus.Decoded, whole.Status);
                Assert.Equal(8, whole.Width);
                Assert.Equal(6, whole.Height);
                Assert.True(whole.FirstPixel[0] > 200 && whole.FirstPixel[2] < 60, "the left half is red, in RGB order");

                receiver.SetRequestVideoParams(new RequestedVideoParams(new CameraStreamResolutions<Int32Size>(Int32Size.Empty), new ZoomRect(0.5, 0, 0.5, 0.5), false));
                lock (decoded)
                {
                    decoded.Clear();
                    received.Reset();
                }
                Assert.True(received.Wait(TimeSpan.FromSeconds(5)));
                receiver.ClearProviders();

                DecodedFrame zoomed = decoded[0];
                Assert.Equal(4, zoomed.Width);
                Assert.Equal(3, zoomed.Height);
                Assert.True(zoomed.FirstPixel[2] > 200 && zoomed.FirstPixel[0] < 60, "the zoomed right half is blue");
            }
        }

        [Fact]
        public void FramesThatAreNoImagesAreReportedNotDecoded()
        {
            byte[] frames = { 0xFF, 0xD8, 0x01, 0x02, 0x03, 0xFF, 0xD9 };
            using (var receiver = new OptimalDecodedVideoReceiver())
            {
                StartEntrance(receiver, frames, out List<DecodedFrame> decoded, out ManualResetEventSlim received);
                Assert.True(received.Wait(TimeSpan.FromSeconds(5)));
                receiver.ClearProviders();
                Assert.Equal(DecodedFrameStatus.NotDecoded, decoded[0].Status);
                Assert.Equal(0, decoded[0].Width);
            }
        }

        private static IRawFramesProvider StartEntrance(OptimalDecodedVideoReceiver receiver, byte[] framesFileContent,
            out List<DecodedFrame> decoded, out ManualResetEventSlim received)
        {
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(ServerStandInTests.ConfigurationPath), "*.png"))
            {
                File.Copy(file, Path.Combine(directory, Path.GetFileName(file)));
            }
            XDocument configuration = XDocument.Load(ServerStandInTests.ConfigurationPath);
            XElement entrance = configuration.Root.Element("Channels").Elements("Channel").Single(c => (Guid)c.Attribute("id") == Entrance);
            entrance.SetAttributeValue("frames", "entrance.mjpeg");
            entrance.SetAttributeValue("fps", 50);
            string configurationPath = Path.Combine(directory, "ServerConfiguration.xml");
            configuration.Save(configurationPath);
            File.WriteAllBytes(Path.Combine(directory, "entrance.mjpeg"), framesFileContent);

            var server = new ServerStandIn(configurationPath, new UserAuthenticationService());
            IRawFramesProvider provider = server.RtChannelsProvider.GetRealTimeCameraChannel(Entrance).RawFramesProvider;

            var decodedFrames = new List<DecodedFrame>();
            var receivedEvent = new ManualResetEventSlim();
            receiver.SetRenderableFrameDecodedEvent((status, frame) =>
            {
                var item = new DecodedFrame { Status = status };
                if (frame != null)
                {
                    item.Width = frame.FrameWidth;
                    item.Height = frame.GetHeight();
                    item.FirstPixel = new byte[3];
                    using (IUnsafeBytes pixels = frame.VideoFrame.LockPixels())
                    {
                        Marshal.Copy(pixels.Ptr, item.FirstPixel, 0, 3);
                    }
                }
                lock (decodedFrames)
                {
                    decodedFrames.Add(item);
                    receivedEvent.Set();
                }
            });
            receiver.StartReceiveVideo(new DecodedVideoProvider(), provider, new AdditionalDecodingInfo(new FrameDecodingService(), Guid.NewGuid()), null);
            decoded = decodedFrames;
            received = receivedEvent;
            return provider;
        }

        private static byte[] CreateJpeg()
        {
            using (var bitmap = new Bitmap(8, 6, PixelFormat.Format24bppRgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.FillRectangle(Brushes.Red, 0, 0, 4, 6);
                    graphics.FillRectangle(Brushes.Blue, 4, 0, 4, 6);
                }
                using (var stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Jpeg);
                    return stream.ToArray();
                }
            }
        }
    }
}
