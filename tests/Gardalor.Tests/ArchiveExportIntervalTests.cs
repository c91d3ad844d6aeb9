using System;
using System.Collections.Generic;
using System.IO;
using Gardalor.Archiving.ArchiveExport;
using Gardalor.GUI;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class ArchiveExportIntervalTests
    {
        [Fact]
        public void TheIntervalChosenInTheSelectorInTheCamerasZoneIsTheIntervalExported()
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            string outFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".avi");
            try
            {
                var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
                var fabric = new ArchiveViewerPresentationFabric(server.ArchiveFramesReader, server.ChannelsConfigReader, null);
                var logic = new ArchiveExportLogic(new FrameDecodingService(), fabric, null);
                ExportArchiveFinishEventArgs result = null;
                logic.ExportFinishedSuccessfully += e => result = e;
                var timeConverter = new TimeConverter();
                timeConverter.InitializeLocalTimeZone(TimeZoneInfo.CreateCustomTimeZone("UTC+3", TimeSpan.FromHours(3), "UTC+3", "UTC+3"));

                // The window opens on the grid's time and a minute after it; the user picks one second in the selectors.
                var selector = new VisualTimeIntervalSelectorVm
                {
                    IntervalStartLocalTime = new DateTime(2026, 12, 10, 12, 30, 0),
                    IntervalEndLocalTime = new DateTime(2026, 12, 10, 12, 30, 1)
                };
                logic.StartExport(new List<ChannelForExport> { new ChannelForExport(new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e"), "Entrance", Guid.Empty, false) },
                    outFile,
                    timeConverter.ConvertLocalToUtcTime(selector.IntervalStartLocalTime),
                    timeConverter.ConvertLocalToUtcTime(selector.IntervalEndLocalTime)).Wait();

                // Entrance's record starts at 09:30 UTC and plays 10 frames a second: the second's ends and the nine between.
                Assert.Equal(11, result.ExportedFramesCount);
            }
            finally
            {
                File.Delete(outFile);
            }
        }
    }
}
