using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.GUI;
using Gardalor.GUI.Timeline;
using Gardalor.NewArchive;
using Xunit;

namespace Gardalor.Tests
{
    public class TimelineFragmentsAdapterTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");

        private static DateTime Utc(int day, int hour) => new DateTime(2026, 12, day, hour, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void PanelRangeOutsideTheLoadedIntervalRequestsItWidenedByHalfOnEachSideAndFragmentsFillTheTracks()
        {
            var panel = new TimelinePanelVm(null);
            var requests = new List<ChangedIntervalEventArgs>();
            using (var adapter = new TimelineReceivingFragmentsAdapter(panel))
            {
                adapter.FragmentsRequested += (sender, e) => requests.Add(e);

                panel.SetTimeRange(Utc(10, 10), Utc(10, 12));
                Assert.Single(requests);
                Assert.Equal(Utc(10, 9), requests[0].NewTimeInterval.TimeFrom);
                Assert.Equal(Utc(10, 13), requests[0].NewTimeInterval.TimeTo);

                panel.SetTimeRange(Utc(10, 9), Utc(10, 11));
                Assert.Single(requests);

                adapter.SetFragments(
                    new ArchiveGridChannelWithFragments(0, Entrance, "Entrance", new List<RecordFragment> { new RecordFragment(Utc(10, 9), Utc(10, 10), FragmentTypes.Normal) }),
                    Utc(10, 10), Utc(10, 11));
                Assert.Single(panel.Tracks);
                Assert.Equal(Entrance, panel.Tracks[0].CameraId);

                // The loaded interval is now what the receiver reported, so the earlier range is requested again.
                panel.SetTimeRange(Utc(10, 9), Utc(10, 10));
                Assert.Equal(2, requests.Count);
            }

            panel.SetTimeRange(Utc(1, 0), Utc(1, 1));
            Assert.Equal(2, requests.Count);
        }
    }
}
