using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.GUI.CrossCameraTracking;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    public class CrossCameraTrackingTests
    {
        private static readonly Guid Entrance = new Guid("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
        private static readonly Guid Parking = new Guid("4a9f0377-5231-4493-b9d1-10dc77e4dcd1");

        private class Channels : IChannelsProvider, IChannelNameProvider
        {
            public event Action ChannelsConfigChanged;

            public List<Guid> GetAllowedChannels() => GetSelectedChannels();

            public List<Guid> GetSelectedChannels() => new List<Guid> { Entrance, Parking };

            public string GetChannelNameById(Guid channelId) => channelId == Entrance ? "Entrance" : "Parking";
        }

        private static CrossCameraTrackingService CreateService()
        {
            var path = Path.Combine(Path.GetTempPath(), "CrossCameraTracking" + Guid.NewGuid() + ".xml");
            File.WriteAllText(path,
                "<Server><Archive>" +
                "<Record channel='04456930-cb02-4b12-9e0f-7f15c7b89d8e' start='2026-12-10T09:30:00Z' end='2026-12-10T10:00:00Z'>" +
                "<Object id='00000000-0000-0000-0000-000000000001' time='2026-12-10T09:31:00Z' x='0.1' y='0.2' width='0.1' height='0.3' />" +
                "<Object id='00000000-0000-0000-0000-000000000004' time='2026-12-10T09:35:00Z' /></Record>" +
                "<Record channel='4a9f0377-5231-4493-b9d1-10dc77e4dcd1' start='2026-12-10T09:28:00Z' end='2026-12-10T10:00:00Z'>" +
                "<Object id='00000000-0000-0000-0000-000000000002' time='2026-12-10T09:32:30Z' />" +
                "<Object id='00000000-0000-0000-0000-000000000003' time='2026-12-10T09:29:00Z' /></Record>" +
                "</Archive></Server>");
            return new CrossCameraTrackingService(path);
        }

        [Fact]
        public void CandidatesComeStepByStepFromThePickedObjectUntilTheArchiveStart()
        {
            var service = CreateService();
            var start = new CrossCameraTrackingInGridController(service).FindPatternsInFrame(Entrance, new DateTime(2026, 12, 10, 9, 31, 2, DateTimeKind.Utc)).Single();
            var channels = new Channels();
            var model = new CrossCameraTrackingModel(new GroupTrackingStepProcessor(service, start), channels, channels);
            var received = new List<CrossCameraMotionObjectModel>();
            bool noArchive = false;
            model.RecievedNewPatternWithIndex += received.Add;
            model.CrossCameraSearchNoArchive += () => noArchive = true;

            model.RequestNewPatterns(true, new List<CrossCameraMotionObjectModel> { model.FirstPattern });
            Assert.Equal(new[] { "Parking" }, received.Select(r => r.ChannelName));
            Assert.Equal(new DateTime(2026, 12, 10, 9, 33, 0, DateTimeKind.Utc), model.GetCurrentStepEndTime());
            var chosen = new List<CrossCameraMotionObjectModel> { model.FirstPattern };
            chosen.Insert(model.GetIndexForObjectInserting(chosen, received[0]), received[0]);

            received.Clear();
            model.RequestNewPatterns(true, chosen);
            Assert.Equal(new DateTime(2026, 12, 10, 9, 35, 0, DateTimeKind.Utc), received.Single().TimeUtc);

            received.Clear();
            model.RequestNewPatterns(false, chosen);
            model.RequestNewPatterns(false, chosen);
            Assert.Equal(new DateTime(2026, 12, 10, 9, 29, 0, DateTimeKind.Utc), received.Single().TimeUtc);
            Assert.True(model.CanGoBackward);

            model.RequestNewPatterns(false, chosen);
            Assert.False(model.CanGoBackward);
            Assert.Equal(new DateTime(2026, 12, 10, 9, 28, 0, DateTimeKind.Utc), model.GetCurrentStepStartTime());
            model.RequestNewPatterns(false, chosen);
            Assert.True(noArchive);
        }

        [Fact]
        public void TrajectoryGoesThroughTheCamerasOfEachPlanInTimeOrder()
        {
            var service = CreateService();
            var objects = service.FindMotionObjects(new List<Guid> { Entrance, Parking }, DateTime.MinValue, DateTime.MaxValue);
            var plan = new SecPlan { Id = Guid.NewGuid(), Cameras = { new PlansCamera { channel_id = Parking, x = 0.5, y = 0.5 } } };
            var builder = new TrajectoryBuilder(new CommonConfig { Plans = { plan } });

            builder.Initiate(objects);

            var segments = builder.GetPlanSegments();
            Assert.Equal(new[] { plan.Id, Guid.Empty, plan.Id, Guid.Empty }, segments.Select(s => s.PlanId));
            Assert.Single(segments[0].GetPoints());
            Assert.Empty(segments[1].GetPoints());
        }

        [Fact]
        public void VideoOfChosenObjectsGoesFromCameraToCameraAsTheObjectsAppear()
        {
            var service = CreateService();
            var objects = service.FindMotionObjects(new List<Guid> { Entrance, Parking }, DateTime.MinValue, DateTime.MaxValue);
            objects.Reverse();

            var intervals = new CrossCameraArchiveIntervalsComposer(service).ComposeArchiveIntervals(objects);

            var t = new DateTime(2026, 12, 10, 9, 0, 0, DateTimeKind.Utc);
            Assert.Equal(new[] { Parking, Entrance, Parking, Entrance }, intervals.Select(i => i.ChannelId));
            Assert.Equal(new[] { t.AddSeconds(28 * 60 + 55), t.AddMinutes(31), t.AddSeconds(32 * 60 + 30), t.AddMinutes(35) }, intervals.Select(i => i.DateTimeUtcStart));
            Assert.Equal(t.AddSeconds(35 * 60 + 5), intervals.Last().DateTimeUtcEnd);
            Assert.Equal(intervals.Skip(1).Select(i => i.DateTimeUtcStart), intervals.Take(3).Select(i => i.DateTimeUtcEnd));
        }

        [Fact]
        public void VideoOfChosenObjectsPlaysEachCamerasArchiveInItsTurn()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var t = new DateTime(2026, 12, 10, 9, 31, 10, DateTimeKind.Utc);
            var objects = new List<Pattern>
            {
                new Pattern(Guid.NewGuid(), Entrance, t, new Rect()),
                new Pattern(Guid.NewGuid(), Parking, t.AddSeconds(5), new Rect()),
                new Pattern(Guid.NewGuid(), Entrance, t.AddSeconds(50), new Rect())
            };
            var intervals = new CrossCameraArchiveIntervalsComposer(server.CrossCameraTrackingService).ComposeArchiveIntervals(objects);
            var video = new CrossCameraTrackingArchiveProviderCreator(server.ArchiveFramesReader, null, intervals, server.ChannelsConfigReader, null);

            var times = video.ReadArchiveFrames(Guid.NewGuid(), t.AddMinutes(-1), t.AddMinutes(1)).Select(f => f.TimeStamp).ToList();

            Assert.Equal(150, times.Count);
            Assert.Equal(t.AddSeconds(-5), times.First());
            Assert.DoesNotContain(times, time => time >= t.AddSeconds(5) && time < t.AddSeconds(50));
            Assert.True(times.Last() < t.AddSeconds(55));
        }

        [Fact]
        public void ObjectToolTipTellsItsCameraAndHowLongBeforeOrAfterTheStartObject()
        {
            var service = CreateService();
            var start = new CrossCameraTrackingInGridController(service).FindPatternsInFrame(Entrance, new DateTime(2026, 12, 10, 9, 31, 0, DateTimeKind.Utc)).Single();
            var earlier = service.FindMotionObjects(new List<Guid> { Parking }, DateTime.MinValue, start.CurrentPatternTime).Single();
            var creator = new MotionObjectToolTipCreator(new GroupTrackingStepProcessor(service, start), new McIndexToolTipBuilder(null));

            var lines = creator.CreateToolTip(new CrossCameraMotionObjectModel(earlier, "Parking")).Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.Equal(3, lines.Length);
            Assert.Equal("Parking", lines[0]);
            Assert.Equal("-00:02:00", lines[2]);
        }

        [Fact]
        public void CandidateAsFarInColourAsTheOnlyObjectOfItsGroupGoesRightAfterIt()
        {
            var group = Guid.NewGuid();
            var patterns = new List<FramePartLink>
            {
                new FramePartLink { GroupId = group, ColorDistance = 0.3 },
                new FramePartLink { GroupId = Guid.NewGuid(), ColorDistance = 0.6 }
            };

            var index = new CrossCameraTrackingPositionFinderByDist().FindPositionForPattern(new FramePartLink { GroupId = group, ColorDistance = 0.3 }, patterns);

            Assert.Equal(1, index);
        }
    }
}
