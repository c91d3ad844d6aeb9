using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Gardalor.Action_;
using Gardalor.Archiving.ArchiveExport;
using Gardalor.Client.Services;
using Gardalor.Client.Services.ArchiveExport;
using Gardalor.Client.Services.VideoOperation;
using Gardalor.Config;
using Gardalor.GUI;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class ArchiveExportTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
        private static readonly Guid Parking = new Guid("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");

        [Fact]
        public void ExportWritesAnUncompressedAviOfTheChannelsArchiveFramesAtTheChosenRate()
        {
            // The export raises its events on the caller's context; without one they come before Wait returns.
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
                var fabric = new ArchiveViewerPresentationFabric(server.ArchiveFramesReader, server.ChannelsConfigReader, null);
                var logic = new ArchiveExportLogic(new FrameDecodingService(), fabric, new Settings());
                var started = new List<Guid>();
                var finished = new List<Guid>();
                ExportArchiveFinishEventArgs result = null;
                var terminated = false;
                logic.OnStartedExportOneChannelEvent += started.Add;
                logic.OnFinishedExportOneChannelEvent += finished.Add;
                logic.ExportFinishedSuccessfully += e => result = e;
                logic.ExportTerminated += () => terminated = true;
                ExportArchiveErrorType? error = null; logic.OnExportErrorEvent += e => error = e;

                string outFile = Path.Combine(folder, "export.avi");
                var from = new DateTime(2026, 12, 10, 9, 30, 0, DateTimeKind.Utc);
                logic.StartExport(
                    new List<ChannelForExport>
                    {
                        new ChannelForExport(Parking, "Parking", Guid.Empty, false),
                        new ChannelForExport(Entrance, "Entrance", Guid.Empty, false)
                    },
                    outFile,
                    from,
                    from.AddSeconds(2)).Wait();

                Assert.Null(error);
                Assert.False(terminated);
                Assert.Equal(new[] { Parking, Entrance }, started);
                Assert.Equal(new[] { Parking, Entrance }, finished);
                // Entrance plays 10 frames a second through its record; Parking has no frames file.
                Assert.Equal(21, result.ExportedFramesCount);
                Assert.Equal(outFile, result.ResultExportFileName);
                Assert.Single(Directory.GetFiles(folder));

                byte[] avi = File.ReadAllBytes(outFile);
                Assert.Equal("RIFF", Encoding.ASCII.GetString(avi, 0, 4));
                Assert.Equal(avi.Length - 8, BitConverter.ToInt32(avi, 4));
                Assert.Equal("AVI ", Encoding.ASCII.GetString(avi, 8, 4));
                int avih = IndexOf(avi, "avih") + 8;
                int width = BitConverter.ToInt32(avi, avih + 32);
                int height = BitConverter.ToInt32(avi, avih + 36);
                Assert.True(width > 0 && height > 0);
                // Two output frames per archive frame at 20 fps: each archive frame and one repeat.
                Assert.Equal(41, BitConverter.ToInt32(avi, avih + 16));

                int idx1 = IndexOf(avi, "idx1");
                int entries = BitConverter.ToInt32(avi, idx1 + 4) / 16;
                var sizes = Enumerable.Range(0, entries).Select(i => BitConverter.ToInt32(avi, idx1 + 8 + i * 16 + 12)).ToList();
                int frameSize = ((width * 3 + 3) & ~3) * height;
                Assert.Equal(41, sizes.Count);
                Assert.Equal(21, sizes.Count(s => s == frameSize));
                Assert.Equal(20, sizes.Count(s => s == 0));
                Assert.Equal(frameSize, sizes[0]);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ExportHandedAWatermarkDrawsItOnTheWrittenFramesAtItsSize()
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string logoPath = Path.Combine(folder, "logo.png");
                using (var logo = new Bitmap(8, 4))
                {
                    using (Graphics graphics = Graphics.FromImage(logo))
                    {
                        graphics.Clear(Color.FromArgb(255, 0, 0));
                    }

                    logo.Save(logoPath);
                }

                var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
                var fabric = new ArchiveViewerPresentationFabric(server.ArchiveFramesReader, server.ChannelsConfigReader, null);
                string outFile = Path.Combine(folder, "export.avi");
                var logic = new ArchiveExportLogic(new FrameDecodingService(), fabric, new Settings(), outFile);
                var from = new DateTime(2026, 12, 10, 9, 30, 0, DateTimeKind.Utc);
                var channels = new List<Channel>
                {
                    new Channel(Entrance, "Entrance", false, RotationModes.Original, Guid.Empty, false, TimeZoneInfo.Local, new TimeInterval(from, from.AddSeconds(1)))
                };

                logic.StartExport(channels, true, string.Empty, true, new WatermarkParameters(true, logoPath, new System.Windows.Size(32, 16)),
                    ArchiveEncryptionSettings.CreateNotEncryptedSettings(), false, false, false, TimeZoneInfo.Local).Wait();

                byte[] avi = File.ReadAllBytes(outFile);
                int avih = IndexOf(avi, "avih") + 8;
                int width = BitConverter.ToInt32(avi, avih + 32);
                int height = BitConverter.ToInt32(avi, avih + 36);
                int frame = IndexOf(avi, "00db") + 8;
                bool IsLogo(int x, int y)
                {
                    int pixel = frame + (height - 1 - y) * ((width * 3 + 3) & ~3) + x * 3;
                    return avi[pixel] == 0 && avi[pixel + 1] == 0 && avi[pixel + 2] == 255;
                }

                Assert.True(IsLogo(3, 3) && IsLogo(28, 12));
                Assert.False(IsLogo(36, 3) || IsLogo(3, 20));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private class Settings : Gardalor.Avi.IAviExportSettings
        {
            public double FpsVideoAvi => 20;
        }

        private static int IndexOf(byte[] data, string fourCc)
        {
            byte[] pattern = Encoding.ASCII.GetBytes(fourCc);
            for (var i = 0; i <= data.Length - pattern.Length; i++)
            {
                if (data[i] == pattern[0] && data[i + 1] == pattern[1] && data[i + 2] == pattern[2] && data[i + 3] == pattern[3])
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
