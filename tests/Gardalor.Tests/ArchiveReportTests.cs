using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.GUI;
using Gardalor.GUI.Archive.Report.ArchiveInfo;
using Gardalor.GUI.Archive.Report.Export;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    public class ArchiveReportTests
    {
        private static readonly Guid Entrance = Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
        private static readonly Guid Parking = Guid.Parse("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");

        private static DateTime Utc(int day, int hour, int minute = 0)
        {
            return new DateTime(2026, 12, day, hour, minute, 0, DateTimeKind.Utc);
        }

        private static bool HasArchive(IEnumerable<(DateTime start, DateTime end)> intervals, DateTime dayLocal)
        {
            return intervals.Any(i => dayLocal >= i.start.ToLocalTime().Date && dayLocal <= i.end.ToLocalTime().Date);
        }

        [Fact]
        public void ArchiveIntervalsAreMergedAndFilteredByQuery()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var provider = new ArchiveIntervalsProvider(server.ArchiveRecordsReader);

            var intervals = provider.GetArchiveIntervalsAsync(new List<Guid> { Entrance }, Utc(2, 0), Utc(31, 0)).Result;

            Assert.Equal(2, intervals.Count);
            Assert.All(intervals, i => Assert.Equal(Entrance, i.ChannelId));
            Assert.Equal(Utc(2, 0), intervals[0].StartArchiveDateTime);
            Assert.Equal(Utc(4, 2), intervals[0].EndArchiveDateTime);
            Assert.Equal(Utc(10, 9, 30), intervals[1].StartArchiveDateTime);
            Assert.Empty(provider.GetArchiveIntervalsAsync(new List<Guid> { Parking }, Utc(7, 0), Utc(9, 0)).Result);
        }

        [Fact]
        public void PerDayArchiveStatusComesFromChannelIntervals()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var getter = new DetailedArchiveChannelInfosGetter(
                new ArchiveIntervalsProvider(server.ArchiveRecordsReader),
                server.ChannelsConfigReader,
                new ArchiveInfoService(server.ArchiveRecordsReader));
            var fromLocal = new DateTime(2026, 12, 1);
            var toLocal = new DateTime(2026, 12, 12);

            var infos = getter.GetAsync(new List<Guid> { Entrance, Parking }, fromLocal, toLocal).Result;

            Assert.Equal(2, infos.Count);
            var entrance = infos.Single(i => i.ChannelName == "Entrance");
            var parking = infos.Single(i => i.ChannelName == "Parking");
            Assert.Equal(12, entrance.ArchivedDays.Count);
            Assert.Equal(fromLocal, entrance.ArchivedDays[0].DateTime);
            Assert.Equal(toLocal, entrance.ArchivedDays[11].DateTime);

            var entranceIntervals = new[] { (Utc(1, 8), Utc(4, 2)), (Utc(10, 9, 30), Utc(10, 10, 15)) };
            var parkingIntervals = new[] { (Utc(5, 12), Utc(6, 12)) };
            foreach (var day in entrance.ArchivedDays)
            {
                Assert.Equal(HasArchive(entranceIntervals, day.DateTime) ? ArchiveDayStatus.IsArchiveExists : ArchiveDayStatus.None, day.ArchiveDayStatus);
            }

            foreach (var day in parking.ArchivedDays)
            {
                Assert.Equal(HasArchive(parkingIntervals, day.DateTime) ? ArchiveDayStatus.IsArchiveExists : ArchiveDayStatus.None, day.ArchiveDayStatus);
            }

            Assert.Equal(ArchiveDayStatus.None, entrance.ArchivedDays[6].ArchiveDayStatus);
            Assert.Equal(ArchiveDayStatus.IsArchiveExists, entrance.ArchivedDays[9].ArchiveDayStatus);
            Assert.Equal(10, entrance.RealArchiveDepthInDays);
            Assert.Equal(2, parking.RealArchiveDepthInDays);
        }

        [Fact]
        public void ExportWritesOneCsvRowPerChannel()
        {
            var info = new DetailedArchiveChannelInfo
            {
                ChannelName = "Entrance",
                MinArchiveDepthFromSettingsInDay = 1,
                MaxArchiveDepthFromSettingsInDay = 30,
                RealArchiveDepthInDays = 2
            };
            info.ArchivedDays.Add(new ArchivedDay { DateTime = new DateTime(2026, 12, 1), ArchiveDayStatus = ArchiveDayStatus.IsArchiveExists });
            info.ArchivedDays.Add(new ArchivedDay { DateTime = new DateTime(2026, 12, 2), ArchiveDayStatus = ArchiveDayStatus.None });

            var csv = new ExportHelper().PrepareDataForExport(
                new List<DetailedArchiveChannelInfo> { info }, new DateTime(2026, 12, 1, 15, 0, 0), new DateTime(2026, 12, 2, 9, 0, 0));

            var lines = csv.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, lines.Length);
            Assert.Equal("Channel,Minimum archive depth in settings (days),Maximum archive depth in settings (days),Days with archive,01.12.2026,02.12.2026,", lines[0]);
            Assert.Equal("Entrance,1,30,2,Archive present,No archive,", lines[1]);
            Assert.Equal("Archive present", info.ArchivedDays[0].ToString());
        }

        [Fact]
        public void ExportKeepsAChannelNameWithACommaInItsOwnCell()
        {
            var info = new DetailedArchiveChannelInfo
            {
                ChannelName = "Gate 2, north",
                MinArchiveDepthFromSettingsInDay = 1,
                MaxArchiveDepthFromSettingsInDay = 30,
                RealArchiveDepthInDays = 1
            };
            info.ArchivedDays.Add(new ArchivedDay { DateTime = new DateTime(2026, 12, 1), ArchiveDayStatus = ArchiveDayStatus.IsArchiveExists });

            var csv = new ExportHelper().PrepareDataForExport(
                new List<DetailedArchiveChannelInfo> { info }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 1));

            var lines = csv.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("\"Gate 2, north\",1,30,1,Archive present,", lines[1]);
        }
    }
}
