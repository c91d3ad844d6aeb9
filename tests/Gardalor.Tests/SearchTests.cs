using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor.Analysis;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using GUISDK;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    public class SearchTests
    {
        [Fact]
        public void LastObjectsAreKeptPerPageAsCopies()
        {
            var pages = new LastObjectsPerPage();
            var channel = Guid.NewGuid();
            var last = new Dictionary<Guid, FramePartLink> { { channel, new FramePartLink { srcid = channel } } };

            pages.Add(last);
            last.Clear();

            Assert.Equal(1, pages.PagesCount);
            Assert.Null(pages.GetLastObjects(0));
            Assert.Equal(channel, pages.GetLastObjects(1)[channel].srcid);
        }

        [Fact]
        public void InteractiveSearchShowsTheServersObjectsOfTheRequestedClassInTimeOrder()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            var entrance = Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
            var parking = Guid.Parse("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");
            var shown = new List<FramePartLink>();
            var finished = new ManualResetEventSlim();
            bool lackOfFrames = false;
            // The screen creates the search on the UI thread, whose context runs the queue's
            // notifications one at a time.
            var uiThread = new SerialSynchronizationContext();
            var previousContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(uiThread);
            var search = new InteractiveSearch(null,
                frame => { lock (shown) shown.Add(frame.Link); return true; },
                (byUser, noMore, lastMap, page) => { lackOfFrames = noMore; finished.Set(); },
                () => DateTime.MaxValue, new TimeSolver(), server.ConfigController, new MultiServerConfigReader(server.ConfigController));
            SynchronizationContext.SetSynchronizationContext(previousContext);
            var searchParams = new InteractiveSearchParams
            {
                fromTime = new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc),
                toTime = new DateTime(2026, 12, 31, 0, 0, 0, DateTimeKind.Utc),
                objectsNum = 10,
                IndexatorParams = new IndexatorSearchParams()
            };
            searchParams.IndexatorParams.TypeOfObjects.Add(PossibleClasses.Human);

            search.BeginDownload(new List<Guid> { entrance, parking }, searchParams);

            Assert.True(finished.Wait(10000));
            uiThread.Dispose();
            Assert.True(lackOfFrames);
            Assert.Equal(new[] { parking, entrance, entrance }, shown.Select(l => l.srcid));
            Assert.Equal(shown.Select(l => l.timestmp).OrderBy(t => t), shown.Select(l => l.timestmp));
        }

        [Fact]
        public void UnifiedLogArchiveGivesTheSelectedChannelsEventsNewestFirst()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            var entrance = Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
            var provider = new UnifiedLogArchiveProvider(server.ArchiveEventsReader);
            var helper = new UnifiedLogHelper(null, null, server.ConfigController, server.ArchiveEventsReader, null, null, null);
            provider.SetParams(new UnifiedLogEventsSearchParams(
                SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { entrance }),
                SelectedItems<EventCategories>.CreateAll(),
                SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { typeof(RawEvent).GUID }),
                new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc), new DateTime(2026, 12, 31, 0, 0, 0, DateTimeKind.Utc),
                SelectedItems<EventInitiatorTypes>.CreateAll(), SelectedItems<Guid>.CreateAll(), false, 0, 100), helper);
            var received = new List<IScrollableListViewItem>();
            var ended = new ManualResetEventSlim();
            var status = StatusOfArchiveRequest.NotEnoughItems;
            provider.NewItemsFromArchive += items => received.AddRange(items);
            provider.EndOfItems += s => { status = s; ended.Set(); };

            provider.GetArchiveItemsSortByDesc(new DateTime(2026, 12, 5, 0, 0, 0, DateTimeKind.Utc).ToLocalTime(), provider.ArchiveRequestCount);

            Assert.True(ended.Wait(10000));
            Assert.Equal(StatusOfArchiveRequest.ItemsRetrievedSuccessfully, status);
            Assert.Equal(new[] { new DateTime(2026, 12, 2, 14, 40, 0, DateTimeKind.Utc), new DateTime(2026, 12, 1, 9, 15, 0, DateTimeKind.Utc) },
                received.Select(i => i.DateTime.ToUniversalTime()));
            Assert.All(received.Cast<UnifiedLogListViewItem>(), i => Assert.Equal("Entrance", i.ChannelName));
        }

        [Fact]
        public void TimelineAlarmMarksAreTheSelectedCamerasCommonEvents()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            var entrance = Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
            var reader = new ArchiveUnifieldEventsReader(server.ArchiveEventsReader, server.ConfigController);

            var marks = reader.ReceiveAsync(new List<FilterAction> { FilterAction.Alarm }, new List<Guid>(), new List<Guid> { entrance },
                new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc), new DateTime(2026, 12, 31, 0, 0, 0, DateTimeKind.Utc)).Result;

            // The delivery mark of 8 December has category Unknown, so the alarm filter leaves it out.
            Assert.Equal(new[] { new DateTime(2026, 12, 1, 9, 15, 0, DateTimeKind.Utc), new DateTime(2026, 12, 10, 9, 45, 0, DateTimeKind.Utc) },
                marks.Select(m => m.StartUtcTime).OrderBy(t => t));
        }

        [Fact]
        public void TimelineBookmarksAreTheSelectedCamerasMarksInsideTheWindow()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            var cameras = new List<Guid> { Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e"), Guid.Parse("4a9f0377-5231-4493-b9d1-10dc77e4dcd1") };
            var reader = new ArchiveSpecialEventsReader(server.ArchiveEventsReader, server.ConfigController);

            var marks = reader.ReceiveAsync(new List<FilterAction> { FilterAction.Bookmarks }, new List<Guid>(), cameras,
                new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc), new DateTime(2026, 12, 10, 0, 0, 0, DateTimeKind.Utc)).Result;

            // The parking check mark of 12 December lies outside the window; the alarms are no bookmarks.
            Assert.Equal(new[] { new DateTime(2026, 12, 8, 11, 0, 0, DateTimeKind.Utc) }, marks.Select(m => m.StartUtcTime));
        }

        [Fact]
        public void UnifiedLogLetsThroughLiveEventsOfTheSelectedChannelsAndTypes()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            var entrance = Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
            var parking = Guid.Parse("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");
            var helper = new UnifiedLogHelper(null, null, server.ConfigController, server.ArchiveEventsReader, null, null, null);
            UnifiedLogEventsSearchParams Filter(ComparisonType comparison) => new UnifiedLogEventsSearchParams(
                SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { entrance }),
                SelectedItems<EventCategories>.CreateSelective(EventCategories.AlarmingState),
                SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { typeof(RawEvent).GUID }),
                null, null, SelectedItems<EventInitiatorTypes>.CreateAll(), SelectedItems<Guid>.CreateAll(), false, 0, 100,
                typeAndCategoryComparisonType: comparison);
            var entranceAlarm = CoreEvent.CreateChannelEvent(entrance, new RawEvent(), null, EventCategories.AlarmingState);
            var entranceInfo = CoreEvent.CreateChannelEvent(entrance, new RawEvent(), null, EventCategories.Info);
            var entranceAlarmMark = CoreEvent.CreateChannelEvent(entrance, new ArchiveMarkEvent(), null, EventCategories.AlarmingState);
            var parkingAlarm = CoreEvent.CreateChannelEvent(parking, new RawEvent(), null, EventCategories.AlarmingState);

            Assert.True(helper.IsCorrectEventForRealTime(Filter(ComparisonType.And), entranceAlarm));
            Assert.False(helper.IsCorrectEventForRealTime(Filter(ComparisonType.And), entranceInfo));
            Assert.False(helper.IsCorrectEventForRealTime(Filter(ComparisonType.And), entranceAlarmMark));
            Assert.True(helper.IsCorrectEventForRealTime(Filter(ComparisonType.Or), entranceAlarmMark));
            Assert.False(helper.IsCorrectEventForRealTime(Filter(ComparisonType.Or), parkingAlarm));
            Assert.Equal("Entrance", helper.GetUnifiedLogItem(entranceAlarm).ChannelName);
            Assert.True(helper.GetUnifiedLogItem(entranceAlarm).IsAlarm);
        }

        [Fact]
        public void UnifiedLogPreviewsOnlyEventsInsideTheChannelsArchive()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var entrance = Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
            var helper = new ViewerPreviewEventHelper(new ArchiveInfoService(server.ArchiveRecordsReader), server.Configuration.CommonConfig.ChannelsConfig);

            // The journal shows event times in local time; the entrance archive runs from 1 December 08:00 UTC.
            Assert.True(helper.DoesPreviewExist(entrance, new DateTime(2026, 12, 1, 9, 15, 0, DateTimeKind.Utc).ToLocalTime()));
            Assert.False(helper.DoesPreviewExist(entrance, new DateTime(2026, 12, 1, 7, 0, 0, DateTimeKind.Utc).ToLocalTime()));
            Assert.False(helper.DoesPreviewExist(Guid.NewGuid(), new DateTime(2026, 12, 1, 9, 15, 0, DateTimeKind.Utc).ToLocalTime()));
        }

        private sealed class SerialSynchronizationContext : SynchronizationContext, IDisposable
        {
            private readonly System.Collections.Concurrent.BlockingCollection<Action> _work = new System.Collections.Concurrent.BlockingCollection<Action>();

            public SerialSynchronizationContext()
            {
                new Thread(() => { foreach (var action in _work.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
            }

            public override void Post(SendOrPostCallback callback, object state)
            {
                _work.Add(() => callback(state));
            }

            public void Dispose()
            {
                _work.CompleteAdding();
            }
        }
    }
}
