using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.GUI.ArchiveMarks;
using Gardalor.Archiving;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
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

        [Fact]
        public void MarkCreatedInAnArchiveCellIsFoundByTheMarksSearch()
        {
            var authentication = new UserAuthenticationService();
            authentication.SetAuthenticated(new ConnectionData { User = new User { Name = "admin" } }, AuthenticationMode.LocalServer);
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, authentication);
            var menuCreator = new ArchiveGridContextMenuCreator(null, null, null, null, authentication, null, null, null);
            var created = new List<ArchiveMarkCreatedEventArgs>();
            menuCreator.ArchiveMarkCreated += (sender, args) => created.Add(args);
            var parking = Guid.Parse("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");
            var time = new DateTime(2026, 12, 5, 14, 0, 0, DateTimeKind.Utc);

            menuCreator.CreateArchiveMark(parking, time);

            var finder = new ArchiveMarksFinder(server.ArchiveEventsReader, server.ChannelsConfigReader.GetAllConfigs().Select(c => c.ChDef.Id),
                new ChannelNameProvider(server.Configuration.CommonConfig.ChannelsConfig));
            var mark = Assert.Single(finder.FindArchiveMarksAsync(time.AddHours(-1), time.AddHours(1)).Result);
            Assert.Equal(parking, mark.ChannelId);
            Assert.Equal(time, mark.MarkUtcTime);
            Assert.Equal("admin", mark.Username);
            Assert.Equal(parking, Assert.Single(created).CameraId);
        }

        [Fact]
        public void PickingAMarkEnablesGoToArchiveForAUserWithExpertMode()
        {
            var authentication = new UserAuthenticationService();
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, authentication);
            authentication.SetAuthenticated(new ConnectionData { User = server.Configuration.Users.Single(u => u.Name == "admin") }, AuthenticationMode.LocalServer);
            Support.AuthBase.Initialize(authentication);
            try
            {
                var finder = new ArchiveMarksFinder(server.ArchiveEventsReader, server.ChannelsConfigReader.GetAllConfigs().Select(c => c.ChDef.Id),
                    new ChannelNameProvider(server.Configuration.CommonConfig.ChannelsConfig));
                var viewModel = new ArchiveMarksViewerViewModel(finder, null, new ArchiveIntervalsProvider(server.ArchiveRecordsReader), null)
                {
                    DateTimeStartUtc = new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc),
                    DateTimeEndUtc = new DateTime(2026, 12, 31, 0, 0, 0, DateTimeKind.Utc)
                };
                FindMarkNames(viewModel);
                var announced = new List<string>();
                viewModel.PropertyChanged += (sender, args) => announced.Add(args.PropertyName);
                Assert.False(viewModel.CanExecuteGoToArchive);

                viewModel.SelectedArchiveMark = viewModel.ArchiveMarkEvents[0];

                Assert.Contains(nameof(ArchiveMarksViewerViewModel.CanExecuteGoToArchive), announced);
                Assert.True(viewModel.CanExecuteGoToArchive);
            }
            finally
            {
                Support.AuthBase.Initialize(new UserAuthenticationService());
            }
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
