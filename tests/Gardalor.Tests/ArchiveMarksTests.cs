using System;
using System.Linq;
using Gardalor.GUI;
using Gardalor.GUI.ArchiveMarks;
using Gardalor.Archiving;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    public class ArchiveMarksTests
    {
        [Fact]
        public void MarksInTheRangeAreFoundAmongTheServersEventsWithTheirChannelNames()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var finder = new ArchiveMarksFinder(server.ArchiveEventsReader, server.ChannelsConfigReader.GetAllConfigs().Select(c => c.ChDef.Id),
                new ChannelNameProvider(server.Configuration.CommonConfig.ChannelsConfig));

            var marks = finder.FindArchiveMarksAsync(
                new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc),
                new DateTime(2026, 12, 10, 0, 0, 0, DateTimeKind.Utc)).Result;

            var mark = Assert.Single(marks);
            Assert.Equal(Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e"), mark.ChannelId);
            Assert.Equal(server.Configuration.CommonConfig.ChannelsConfig.GetChannel(mark.ChannelId).Name, mark.ChannelName);
            Assert.Equal("Delivery", mark.MarkName);
            Assert.Equal("admin", mark.Username);
            Assert.Equal(ArchiveMarkPriority.High, mark.Priority);
            Assert.Equal(new DateTime(2026, 12, 8, 11, 0, 0, DateTimeKind.Utc), mark.MarkUtcTime);
        }
    }
}
