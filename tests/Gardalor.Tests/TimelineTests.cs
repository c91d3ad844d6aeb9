using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Action_;
using Gardalor.Archiving;
using Gardalor.Archiving.New;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.GUI.Timeline;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class TimelineTests
    {
        private static readonly Guid Entrance = Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
        private static readonly Guid Parking = Guid.Parse("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");

        private static DateTime Utc(int day, int hour, int minute = 0)
        {
            return new DateTime(2026, 12, day, hour, minute, 0, DateTimeKind.Utc);
        }

        private static bool WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                {
                    return false;
                }

                Thread.Sleep(20);
            }

            return true;
        }

        [Fact]
        public void TrackShowsRecordSegmentsBuiltFromArchiveRecords()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var intervals = new ArchiveIntervalsProvider(server.ArchiveRecordsReader)
                .GetArchiveIntervalsAsync(new List<Guid> { Entrance }, Utc(1, 0), Utc(12, 0)).Result;
            var fragments = intervals.Select(i => new RecordFragment(i.StartArchiveDateTime, i.EndArchiveDateTime, FragmentTypes.Normal)).ToList();

            var track = new TimelineTrackVm(Entrance, "Entrance", 0, Utc(1, 0), Utc(12, 0));
            foreach (var layer in track.Layers)
            {
                layer.ScaleDivisionsCount = 264;
            }

            track.SetFragments(fragments);

            Assert.True(WaitFor(() => track.AreAnyRecordSegmentsForTime(Utc(2, 12))));
            Assert.True(track.AreAnyRecordSegmentsForTime(Utc(10, 10)));
            Assert.False(track.AreAnyRecordSegmentsForTime(Utc(7, 12)));

            track.SetTimeRange(Utc(6, 0), Utc(8, 0));
            Assert.True(WaitFor(() => !track.AreAnyRecordSegmentsForTime(Utc(2, 12))));
        }

        [Fact]
        public void PanelLayersHoldEntrancesRecordAndParkingsMotionFragmentsWithTheirTimesAndTypesUnderTheTimePerDivisionAndScaleLabelsOfTheRange()
        {
            var authentication = new UserAuthenticationService();
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, authentication);
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            authentication.SetAuthenticated(new ConnectionData { User = server.Configuration.Users.Single(u => u.Name == "admin"),
                PassHash = MD5Helper.MD5HashWithCheckEmpty("admin") }, AuthenticationMode.LocalServer);
            Support.AuthBase.Initialize(authentication);
            try
            {
                // As the archive grid joins them: the grid receiver's record fragments of all places reach the panel through the
                // fragments adapter, the motion fragments through the timeline's motion controller.
                var panel = new TimelinePanelVm(null);
                var adapter = new TimelineReceivingFragmentsAdapter(panel);
                using (var receiver = new ArchiveGridReceiver(new ArchiveViewerPresentationFabric(server.ArchiveFramesReader, server.ChannelsConfigReader, null), true, 100, 3000, false))
                {
                    var channels = new ConcurrentDictionary<int, ArchiveGridChannelWithFragments>();
                    Action<int, Guid, DateTime, DateTime, List<VideoFragment>> distribute = (place, channel, from, to, fragments) =>
                    {
                        channels[place] = new ArchiveGridChannelWithFragments(place, channel, place == 0 ? "Entrance" : "Parking",
                            fragments.Select(f => new RecordFragment(f.begLink.timestmp, f.endLink.timestmp, f.FragmentType)).ToList());
                        if (channels.Count == 2)
                            adapter.SetFragments(channels.Values.ToList(), from, to);
                    };
                    receiver.PutChannel(0, Entrance, null, distribute, false);
                    receiver.PutChannel(1, Parking, null, distribute, false);
                    adapter.FragmentsRequested += (sender, e) =>
                    {
                        channels.Clear();
                        receiver.RequestFragments(e.NewTimeInterval.TimeFrom, e.NewTimeInterval.TimeTo).Wait();
                    };
                    new TimelineReceivingElementsController<TimelineMotionDetectorSegment>(
                        new List<IArchiveElementReader<TimelineMotionDetectorSegment>> { new ArchiveMotionDetectorEventsReader(server.ConfigController) },
                        new List<Guid> { Entrance, Parking }, panel.StartUtcTime, panel.EndUtcTime, panel)
                        .LoadNewFilters(new List<FilterAction> { FilterAction.Motion }, new List<Guid>());

                    // The views give each layer and the scale 600 divisions: half an hour around 09:40 is 3 seconds a division.
                    panel.SelectedTimeZone = TimeZoneInfo.CreateCustomTimeZone("UTC+5", TimeSpan.FromHours(5), "UTC+5", "UTC+5");
                    panel.SetTimeRange(Utc(10, 9, 25), Utc(10, 9, 55));
                    foreach (TimelineBaseLayerVm layer in panel.Tracks.SelectMany(t => t.Layers).Concat(new[] { panel.ScaleVm }))
                    {
                        layer.ScaleDivisionsCount = 600;
                    }

                    var records = (TimelineSegmentLayerVm)panel.Tracks.Single(t => t.CameraName == "Entrance").Layers[0];
                    Assert.True(WaitFor(() => records.SegmentsInTimeRange.Count == 1));
                    Assert.Equal(TimeSpan.FromSeconds(3), records.TimeSpanPerScaleDivision);
                    Assert.Equal(Utc(10, 9, 30), records.SegmentsInTimeRange[0].StartUtcTime);
                    Assert.Equal(FragmentTypes.Normal, records.SegmentsInTimeRange[0].FragmentType);
                    Assert.Equal(new[] { "14:30", "14:40", "14:50" }, panel.ScaleVm.ScaleLabels.Select(l => l.Text));

                    // Ten minutes on 12-03 are a second a division: Parking's motion fragments of 08:04 and 08:05 stay apart, a second long.
                    panel.SetTimeRange(Utc(3, 8), Utc(3, 8, 10));
                    var motion = (TimelineSegmentLayerVm)panel.Tracks.Single(t => t.CameraName == "Parking").Layers[1];
                    Assert.True(WaitFor(() => motion.SegmentsInTimeRange.Count == 2));
                    Assert.Equal(TimeSpan.FromSeconds(1), motion.TimeSpanPerScaleDivision);
                    Assert.Equal(new[] { Utc(3, 8, 4), Utc(3, 8, 5) }, motion.SegmentsInTimeRange.Select(s => s.StartUtcTime));
                    Assert.All(motion.SegmentsInTimeRange, s => Assert.Equal(FragmentTypes.MotionDetection, s.FragmentType));
                    Assert.All(motion.SegmentsInTimeRange, s => Assert.Equal(s.StartUtcTime.AddSeconds(1), s.EndUtcTime));
                }
            }
            finally
            {
                Support.AuthBase.Initialize(new UserAuthenticationService());
            }
        }

        /// <summary>
        /// The UI thread is busy with the handler that runs on it, so what is posted to it waits.
        /// </summary>
        private class BusyUiThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
            }
        }

        [Fact]
        public void TheNextMarkIsFoundRightAfterTheUiThreadAddsTheMarks()
        {
            var track = new TimelineTrackVm(Entrance, "Entrance", 0, Utc(10, 9), Utc(10, 10));
            var marks = Enumerable.Range(0, 1000)
                .Select(i => new TimelineEventMark(CoreEvent.CreateChannelEvent(Entrance, new RawEvent { EventTime = Utc(10, 9).AddSeconds(i) }, null, EventCategories.Info), null))
                .ToList();
            var found = false;
            TimelineMarkVm next = null;

            // As the archive grid's event loading and the next-mark key do, one after the other on the UI thread.
            var uiThread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new BusyUiThreadContext());
                track.AddArchiveEvents(marks);
                found = track.TryGetNextMark(Utc(10, 9, 5), out next);
            }) { IsBackground = true };
            uiThread.Start();

            Assert.True(uiThread.Join(10000));
            Assert.True(found);
            Assert.Equal(Utc(10, 9, 5).AddSeconds(1), next.EventUtcTime);
        }

        private class CountingReader : IArchiveElementReader<TimelineMotionDetectorSegment>
        {
            public List<TimeInterval> Requests { get; } = new List<TimeInterval>();

            public int EventsCountLimit => 100;

            public TimeSpan AllowedIntervalTimeSpan => TimeSpan.FromDays(30);

            public int ReservedIntervalInPercent => 0;

            public Task<List<TimelineMotionDetectorSegment>> ReceiveAsync(List<FilterAction> filters, List<Guid> analystFilters,
                List<Guid> selectedCameras, DateTime fromUtcTime, DateTime toUtcTime)
            {
                lock (Requests)
                {
                    Requests.Add(new TimeInterval(fromUtcTime, toUtcTime));
                }

                return Task.FromResult(new List<TimelineMotionDetectorSegment>());
            }
        }

        private class Listener : IArchiveEventsListener<TimelineMotionDetectorSegment>
        {
            public event EventHandler<ChangedIntervalEventArgs> TimeRangeChanged;

            public void AddArchiveEvents(List<TimelineMotionDetectorSegment> items)
            {
            }

            public void ClearArchiveEvents()
            {
            }
        }

        [Fact]
        public void ReceiverRequestsOnlyTheUnloadedPartOfTheInterval()
        {
            var reader = new CountingReader();
            var receiver = new TimelineElementsReceiver<TimelineMotionDetectorSegment>(reader, new Listener());
            var settings = new TimelineElementReceiverSettings
            {
                Filters = new List<FilterAction> { FilterAction.Alarm },
                LoadedCameras = new List<Guid> { Entrance },
                CurrentTimeInterval = new TimeInterval(Utc(1, 10), Utc(1, 12))
            };

            receiver.ReceiveUnloadedEventsAsync(settings, CancellationToken.None).Wait();
            settings.CurrentTimeInterval = new TimeInterval(Utc(1, 11), Utc(1, 14));
            receiver.ReceiveUnloadedEventsAsync(settings, CancellationToken.None).Wait();

            Assert.Equal(2, reader.Requests.Count);
            Assert.Equal(Utc(1, 10), reader.Requests[0].TimeFrom);
            Assert.Equal(Utc(1, 12).AddTicks(1), reader.Requests[1].TimeFrom);
            Assert.Equal(Utc(1, 14), reader.Requests[1].TimeTo);

            receiver.ClearLoadedIntervalsAsync().Wait();
            receiver.ReceiveUnloadedEventsAsync(settings, CancellationToken.None).Wait();
            Assert.Equal(Utc(1, 11), reader.Requests[2].TimeFrom);
        }
    }
}
