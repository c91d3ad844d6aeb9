using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.Statistics;
using Xunit;

namespace Gardalor.Tests
{
    public class ViewerRenderSizeCalculatorTests
    {
        private class StreamsInfoService : ICameraStreamsInfoService
        {
            public readonly List<CameraStreamsInfo> Infos = new List<CameraStreamsInfo>();
            public Action<CameraStreamsInfo> Changed;
            public int Requests;

            public IEnumerable<CameraStreamsInfo> GetCamerasStreamsInfos()
            {
                Requests++;
                return Infos.ToList();
            }

            public void AddStreamSizeChanged(Action<CameraStreamsInfo> handler)
            {
                Changed += handler;
            }

            public void RemoveStreamSizeChanged(Action<CameraStreamsInfo> handler)
            {
                Changed -= handler;
            }
        }

        private class Frame : IEncodedFrame
        {
            private readonly DateTime _time;
            private readonly int _length;

            public Frame(DateTime time, int length)
            {
                _time = time;
                _length = length;
            }

            public DateTime GetTimeStamp() => _time;

            public int GetUndecodedLength() => _length;
        }

        private static CameraStreamsInfo Info(Guid channelId, int mainWidth, int mainHeight, int altWidth, int altHeight)
        {
            return new CameraStreamsInfo(channelId, new Dictionary<ChannelStreamTypes, StreamSizeStatistic>
            {
                { ChannelStreamTypes.MainVideo, new StreamSizeStatistic(new Int32Size(mainWidth, mainHeight)) },
                { ChannelStreamTypes.AlternativeVideo, new StreamSizeStatistic(new Int32Size(altWidth, altHeight)) }
            });
        }

        [Fact]
        public void UnzoomedRequestKeepsTheRenderSize()
        {
            var renderSize = new Int32Size(640, 360);

            Assert.Equal(renderSize, DigitalZoomHelper.CalculateRequestSize(renderSize, ZoomRect.CreateEmpty(), new Int32Size(1920, 1080)));
        }

        [Fact]
        public void ZoomedRequestAsksForMoreOfTheStreamUpToItsWidth()
        {
            var renderSize = new Int32Size(640, 360);
            var stream = new Int32Size(1920, 1080);

            Assert.Equal(new Int32Size(1280, 720), DigitalZoomHelper.CalculateRequestSize(renderSize, new ZoomRect(0.25, 0.25, 0.5, 0.5), stream));
            Assert.Equal(new Int32Size(1920, 1080), DigitalZoomHelper.CalculateRequestSize(renderSize, new ZoomRect(0, 0, 0.1, 0.1), stream));
        }

        [Fact]
        public void ZoomedRequestWithoutStreamSizeOrWithBadZoomKeepsTheRenderSize()
        {
            var renderSize = new Int32Size(640, 360);

            Assert.Equal(renderSize, DigitalZoomHelper.CalculateRequestSize(renderSize, new ZoomRect(0, 0, 0.5, 0.5), Int32Size.Empty));
            Assert.Equal(renderSize, DigitalZoomHelper.CalculateRequestSize(renderSize, new ZoomRect(0, 0, -0.5, 0.5), new Int32Size(1920, 1080)));
        }

        [Fact]
        public void RenderSizeFitsTheFrameAspectIntoTheContainer()
        {
            var container = new Int32Size(800, 600);

            Assert.Equal(new Int32Size(800, 450), ViewerSizeCalculator.CalculateRenderSize(16f / 9f, container, RotationModes.Original, ChannelDisplayModes.Default));
            Assert.Equal(new Int32Size(338, 600), ViewerSizeCalculator.CalculateRenderSize(16f / 9f, container, RotationModes.Mode90, ChannelDisplayModes.Default));
            Assert.Equal(new Int32Size(800, 450), ViewerSizeCalculator.CalculateRenderSize(16f / 9f, container, RotationModes.Mode180, ChannelDisplayModes.Default));
            Assert.Equal(container, ViewerSizeCalculator.CalculateRenderSize(16f / 9f, container, RotationModes.Original, ChannelDisplayModes.Freestyle));
        }

        [Fact]
        public void FrameStatSizeComesFromTheServiceForTheChannelAndStream()
        {
            Guid channelId = Guid.NewGuid();
            var service = new StreamsInfoService();
            service.Infos.Add(Info(Guid.NewGuid(), 1, 1, 1, 1));
            service.Infos.Add(Info(channelId, 1920, 1080, 640, 360));

            Assert.Equal(new Int32Size(1920, 1080), ViewerSizeCalculator.GetFrameStatOriginalSize(StreamTypes.RealtimeMain, service, channelId));
            Assert.Equal(new Int32Size(640, 360), ViewerSizeCalculator.GetFrameStatOriginalSize(StreamTypes.ArchiveAdditional, service, channelId));
            Assert.Equal(Int32Size.Empty, ViewerSizeCalculator.GetFrameStatOriginalSize(StreamTypes.RealtimeMain, service, Guid.NewGuid()));
            Assert.Equal(Int32Size.Empty, ViewerSizeCalculator.GetFrameStatOriginalSize(StreamTypes.RealtimeMain, null, channelId));
        }

        [Fact]
        public void StreamSizeProviderAsksTheServiceOnceAMinuteAndFollowsItsChanges()
        {
            Guid channelId = Guid.NewGuid();
            var service = new StreamsInfoService();
            service.Infos.Add(Info(channelId, 1920, 1080, 640, 360));
            int changes = 0;
            using (var provider = CameraStreamSizeProvider.CreateRtStreamSizeProvider(channelId, service))
            {
                provider.StreamSizeChange += () => changes++;

                Assert.Equal(new Int32Size(1920, 1080), provider.GetActualStreamStatistic(StreamTypes.RealtimeMain).Size);
                Assert.Equal(new Int32Size(1920, 1080), provider.GetActualStreamStatistic(StreamTypes.RealtimeMain).Size);
                Assert.Equal(1, service.Requests);

                provider.UpdateStreamSize(StreamTypes.RealtimeMain, new StreamSizeStatistic(new Int32Size(1280, 720)));
                provider.UpdateStreamSize(StreamTypes.RealtimeMain, new StreamSizeStatistic(new Int32Size(1280, 720)));
                Assert.Equal(1, changes);
                Assert.Equal(new Int32Size(1280, 720), provider.GetActualStreamStatistic(StreamTypes.RealtimeMain).Size);

                service.Changed(Info(Guid.NewGuid(), 1, 1, 1, 1));
                Assert.Equal(1, changes);
                service.Changed(Info(channelId, 2560, 1440, 800, 450));
                Assert.Equal(2, changes);
                Assert.Equal(new Int32Size(800, 450), provider.GetActualStreamStatistic(StreamTypes.RealtimeAdditional).Size);
                Assert.Equal(1, service.Requests);
            }
            Assert.Null(service.Changed);
        }

        [Fact]
        public void ArchiveStreamSizeProviderKeepsOnlyWhatItIsTold()
        {
            using (var provider = CameraStreamSizeProvider.CreateArchiveStreamSizeProvider())
            {
                Assert.Equal(Int32Size.Empty, provider.GetActualStreamStatistic(StreamTypes.ArchiveMain).Size);
                provider.UpdateStreamSize(StreamTypes.ArchiveMain, new StreamSizeStatistic(new Int32Size(704, 576)));
                Assert.Equal(new Int32Size(704, 576), provider.GetActualStreamStatistic(StreamTypes.ArchiveMain).Size);
                Assert.Throws<KeyNotFoundException>(() => provider.GetActualStreamStatistic(StreamTypes.None));
            }
        }

        [Fact]
        public void DuplicateFrameHasTheTimeAndLengthOfThePreviousOne()
        {
            var detector = new VideoFrameViewerDublicateDetector();
            DateTime time = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);

            Assert.False(detector.IsDublicateFrame(new Frame(time, 100)));
            detector.UpdatePreviousFrame(new Frame(time, 100));
            Assert.True(detector.IsDublicateFrame(new Frame(time, 100)));
            Assert.False(detector.IsDublicateFrame(new Frame(time, 101)));
            Assert.False(detector.IsDublicateFrame(new Frame(time.AddMilliseconds(40), 100)));
        }

        [Fact]
        public void RenderParamsCompareStreamResolutionsByValue()
        {
            var zoom = ZoomRect.CreateEmpty();
            var resolutions = new CameraStreamResolutions<Int32Size>(Int32Size.Empty);
            resolutions[StreamTypes.RealtimeMain] = new Int32Size(1920, 1080);
            var first = new ViewerRenderParams(StreamTypes.RealtimeMain, resolutions, resolutions.GetCopy(), new Int32Size(800, 600),
                ChannelDisplayModes.Default, RotationModes.Original, zoom);
            var same = new ViewerRenderParams(StreamTypes.RealtimeMain, resolutions.GetCopy(), resolutions.GetCopy(), new Int32Size(800, 600),
                ChannelDisplayModes.Default, RotationModes.Original, zoom);
            var changed = resolutions.GetCopy();
            changed[StreamTypes.RealtimeAdditional] = new Int32Size(640, 360);
            var other = new ViewerRenderParams(StreamTypes.RealtimeMain, changed, resolutions, new Int32Size(800, 600),
                ChannelDisplayModes.Default, RotationModes.Original, zoom);

            Assert.True(first.Equals(same));
            Assert.False(first.Equals(other));
            Assert.False(first.Equals(null));
        }
    }
}
