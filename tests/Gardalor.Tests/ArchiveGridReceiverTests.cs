using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor.Archiving;
using Gardalor.Archiving.New;
using Gardalor.GUI;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class ArchiveGridReceiverTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
        private static readonly Guid Parking = new Guid("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");

        [Fact]
        public void FindsTheCellsFramesAtATimePlaysThemOnFromThereAndBuildsTheRecordFragments()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var fabric = new ArchiveViewerPresentationFabric(server.ArchiveFramesReader, server.ChannelsConfigReader, null);
            using (var receiver = new ArchiveGridReceiver(fabric, true, 100, 3000, false))
            {
                var frames = new List<Tuple<int, DateTime>>();
                var noFrames = new List<int>();
                var fragments = new Dictionary<int, List<VideoFragment>>();
                DateTime? found = null;
                var playback = new List<string>();
                Action<int, Guid, IFrameWithRequestId> onFrame = (place, channel, frame) =>
                {
                    lock (frames)
                    {
                        frames.Add(Tuple.Create(place, ((FrameWithRequestId)frame).frame.FrameWrapper.TimeStamp));
                    }
                };
                receiver.SubscribeNoFrames(noFrames.Add);
                receiver.SubscribeFindByTimeFinished(time => found = time);
                receiver.SubscribePlaybackForward(() => playback.Add("forward"));
                receiver.SubscribePlaybackStopped(() => playback.Add("stopped"));
                receiver.PutChannel(0, Entrance, onFrame, (place, channel, from, to, list) => fragments[place] = list, false);
                receiver.PutChannel(1, Parking, onFrame, (place, channel, from, to, list) => fragments[place] = list, false);

                // Half a minute before the Entrance record starts: its first frame is found; Parking has no frames file.
                var recordStart = new DateTime(2026, 12, 10, 9, 30, 0, DateTimeKind.Utc);
                receiver.FindByTime(recordStart.AddSeconds(-30)).Wait();
                Assert.Equal(new[] { Tuple.Create(0, recordStart) }, frames);
                Assert.Equal(new[] { 1 }, noFrames);
                Assert.Equal(recordStart, found);
                Assert.Equal(recordStart, receiver.PositionUtc);

                frames.Clear();
                receiver.Play(true, 8);
                Thread.Sleep(500);
                receiver.Stop();
                Assert.Equal(new[] { "forward", "stopped" }, playback);
                List<DateTime> played;
                lock (frames)
                {
                    played = frames.Select(frame => frame.Item2).ToList();
                }
                Assert.NotEmpty(played);
                Assert.True(frames.All(frame => frame.Item1 == 0));
                Assert.True(played.First() > recordStart);
                Assert.Equal(played.OrderBy(time => time), played);
                Assert.True(receiver.PositionUtc >= played.Last());

                // The record ends at 10:15; Entrance has 10 frames a second up to there, Parking none.
                receiver.RequestFragments(recordStart.AddMinutes(40), recordStart.AddMinutes(50)).Wait();
                VideoFragment fragment = Assert.Single(fragments[0]);
                Assert.Equal(recordStart.AddMinutes(40), fragment.begLink.timestmp);
                Assert.True(recordStart.AddMinutes(45) - fragment.endLink.timestmp <= TimeSpan.FromSeconds(0.1));
                Assert.Empty(fragments[1]);
            }
        }

        [Fact]
        public void OverlappingRecordsPlayEachFrameOnceInTimeOrder()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var fabric = new ArchiveViewerPresentationFabric(server.ArchiveFramesReader, server.ChannelsConfigReader, null);

            // The Entrance records of 12-01..12-03 18:00 and 12-03 17:00..12-04 overlap.
            var end = new DateTime(2026, 12, 3, 18, 0, 0, DateTimeKind.Utc);
            var times = fabric.ReadArchiveFrames(Entrance, end.AddSeconds(-1), end.AddSeconds(1)).Select(f => f.TimeStamp).ToList();
            Assert.Equal(Enumerable.Range(0, 21).Select(i => end.AddSeconds(-1).AddMilliseconds(100 * i)), times);
        }
    }
}
