using System;
using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding.Statistics;
using Xunit;

namespace Gardalor.Tests
{
    public class RealtimeOptimalDecodedVideoCalculatorTests
    {
        private class StreamSettings : ICameraStreamSettingsProvider
        {
            public readonly List<StreamTypes> Streams = new List<StreamTypes> { StreamTypes.RealtimeMain, StreamTypes.RealtimeAdditional };
            public readonly Dictionary<StreamTypes, RotationModes> Rotations = new Dictionary<StreamTypes, RotationModes>();

            public List<StreamTypes> GetAllStreamTypesByRole(Guid channelId, CameraStreamRole role)
            {
                return role == CameraStreamRole.VideoStream ? Streams : new List<StreamTypes>();
            }

            public List<StreamTypes> GetEnabledStreamTypes(Guid channelId)
            {
                return Streams;
            }

            public StreamTypes GetAnyStreamTypeByRole(Guid channelId, CameraStreamRole role)
            {
                return Streams[0];
            }

            public CameraStreamSettings GetStreamSettings(Guid channelId, StreamTypes streamType)
            {
                return new CameraStreamSettings { RotationMode = Rotations.TryGetValue(streamType, out var mode) ? mode : RotationModes.Original };
            }
        }

        private class StreamSizes : ICameraStreamSizeProvider
        {
            public readonly Dictionary<StreamTypes, Int32Size> Sizes = new Dictionary<StreamTypes, Int32Size>
            {
                { StreamTypes.RealtimeMain, new Int32Size(1920, 1080) },
                { StreamTypes.RealtimeAdditional, new Int32Size(640, 360) }
            };

            public event Action StreamSizeChange;

            public StreamSizeStatistic GetActualStreamStatistic(StreamTypes streamType)
            {
                return new StreamSizeStatistic(Sizes.TryGetValue(streamType, out var size) ? size : Int32Size.Empty);
            }

            public void RaiseChange() => StreamSizeChange?.Invoke();

            public bool HasSubscribers => StreamSizeChange != null;

            public void Dispose()
            {
            }
        }

        private readonly StreamSettings _settings = new StreamSettings();
        private readonly StreamSizes _sizes = new StreamSizes();
        private readonly DecodedVideoProvider _provider = new DecodedVideoProvider();

        private RealtimeOptimalDecodedVideoCalculator Calculator(bool useGpu = false)
        {
            var formats = new Dictionary<StreamTypes, VideoStreamFormats>
            {
                { StreamTypes.RealtimeMain, VideoStreamFormats.H264 },
                { StreamTypes.RealtimeAdditional, VideoStreamFormats.Unknown }
            };
            var videoParams = new RealtimeVideoParams(Guid.NewGuid(), _provider, _settings, formats, useGpu, IppScaleQuality.Bilinear);
            return new RealtimeOptimalDecodedVideoCalculator(videoParams, _sizes);
        }

        private static RequestedVideoParams Request(int width, int height, ZoomRect zoom = null, bool disableGpu = false)
        {
            var sizes = new CameraStreamResolutions<Int32Size>(new Int32Size(width, height));
            return new RequestedVideoParams(sizes, zoom, disableGpu);
        }

        [Fact]
        public void SmallCellTakesTheSmallestStreamThatCoversIt()
        {
            var result = Calculator().GetOptimalDecodedVideoParams(Request(320, 180));

            Assert.Equal(StreamTypes.RealtimeAdditional, result.StreamType);
            Assert.Equal(new Int32Size(320, 180), result.Size);
            Assert.Equal(IppScaleQuality.Bilinear, result.ScaleQuality);
            Assert.False(result.IsGpuDecoding);
        }

        [Fact]
        public void LargeCellTakesTheMainStreamAndZoomAsksForMoreOfIt()
        {
            var calculator = Calculator();

            Assert.Equal(StreamTypes.RealtimeMain, calculator.GetOptimalDecodedVideoParams(Request(1280, 720)).StreamType);
            var zoomed = calculator.GetOptimalDecodedVideoParams(Request(1280, 720, new ZoomRect(0.25, 0.25, 0.5, 0.5)));
            Assert.Equal(new Int32Size(1920, 1080), zoomed.Size);
            Assert.Equal(StreamTypes.RealtimeMain, calculator.GetOptimalDecodedVideoParams(Request(4000, 3000)).StreamType);
        }

        [Fact]
        public void RotatedStreamIsComparedInItsDisplayedShape()
        {
            _settings.Rotations[StreamTypes.RealtimeAdditional] = RotationModes.Mode90;

            var result = Calculator().GetOptimalDecodedVideoParams(Request(600, 300));

            Assert.Equal(StreamTypes.RealtimeMain, result.StreamType);
            Assert.Equal(StreamTypes.RealtimeAdditional, Calculator().GetOptimalDecodedVideoParams(Request(300, 600)).StreamType);
            Assert.Equal(RotationModes.Mode90, Calculator().GetOptimalDecodedVideoParams(Request(300, 600)).RotationMode);
        }

        [Fact]
        public void StreamsOfUnknownSizeFallBackToTheFirstOne()
        {
            _sizes.Sizes.Clear();

            Assert.Equal(StreamTypes.RealtimeMain, Calculator().GetOptimalDecodedVideoParams(Request(320, 180)).StreamType);
            _settings.Streams.Clear();
            Assert.Equal(StreamTypes.RealtimeMain, Calculator().GetOptimalDecodedVideoParams(Request(320, 180)).StreamType);
        }

        [Fact]
        public void GpuDecodesOnlyH264WhenAllowedAvailableAndNotDisabled()
        {
            var calculator = Calculator(useGpu: true);
            int changes = 0;
            Action handler = () => changes++;
            calculator.CalculatorStateChanged += handler;

            Assert.False(calculator.GetOptimalDecodedVideoParams(Request(1280, 720)).IsGpuDecoding);
            _provider.IsGpuDecodingAvailable = true;
            Assert.Equal(1, changes);
            Assert.True(calculator.GetOptimalDecodedVideoParams(Request(1280, 720)).IsGpuDecoding);
            Assert.False(calculator.GetOptimalDecodedVideoParams(Request(1280, 720, disableGpu: true)).IsGpuDecoding);
            Assert.False(calculator.GetOptimalDecodedVideoParams(Request(320, 180)).IsGpuDecoding);

            _sizes.RaiseChange();
            Assert.Equal(2, changes);
            calculator.CalculatorStateChanged -= handler;
            Assert.False(_sizes.HasSubscribers);
            calculator.Dispose();
            _provider.IsGpuDecodingAvailable = false;
            Assert.Equal(2, changes);
        }
    }
}
