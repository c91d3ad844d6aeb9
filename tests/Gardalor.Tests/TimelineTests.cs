using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Action_;
using Gardalor.Archiving;
using Gardalor.GUI;
using Gardalor.GUI.Timeline;
using Gardalor.NewArchive;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    public class TimelineTests
    {
        private static readonly Guid Entrance = Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e");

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
