using System;
using System.Linq;
using System.Threading;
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

        [Fact]
        public void MarksViewerListsTheFoundMarksNewestFirstUnlessBackwardOrderIsChosen()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var finder = new ArchiveMarksFinder(server.ArchiveEventsReader, server.ChannelsConfigReader.GetAllConfigs().Select(c => c.ChDef.Id),
                new ChannelNameProvider(server.Configuration.CommonConfig.ChannelsConfig));
            var viewModel = new ArchiveMarksViewerViewModel(finder, null, new ArchiveIntervalsProvider(server.ArchiveRecordsReader), null)
            {
                DateTimeStartUtc = new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc),
                DateTimeEndUtc = new DateTime(2026, 12, 31, 0, 0, 0, DateTimeKind.Utc)
            };

            Assert.Equal(new[] { "Parking check", "Delivery" }, FindMarkNames(viewModel));

            viewModel.UseBackwardOrder = true;
            Assert.Equal(new[] { "Delivery", "Parking check" }, FindMarkNames(viewModel));
        }

        private static string[] FindMarkNames(ArchiveMarksViewerViewModel viewModel)
        {
            var found = new ManualResetEventSlim();
            viewModel.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(ArchiveMarksViewerViewModel.IsSearchStarted) && !viewModel.IsSearchStarted)
                {
                    found.Set();
                }
            };
            viewModel.FindArchiveMarks();
            Assert.True(found.Wait(10000));
            return viewModel.ArchiveMarkEvents.Select(mark => mark.MarkName).ToArray();
        }
    }
}
