using System;
using Gardalor.Buffering;
using Gardalor.GUI;
using Xunit;

namespace Gardalor.Tests
{
    public class ViewerStatisticHolderTests
    {
        private class Frame : VideoFrame
        {
            public DateTime Time;
            public FrameEncodingFormats Format = FrameEncodingFormats.H264_P;
            public int Gov;

            public override DateTime GetTimestamp() => Time;

            public override DateTime GetReceiveTime() => Time;

            public override int GetDataSize() => 10000;

            public override FrameEncodingFormats GetEncodingFormat() => Format;

            public override int GetGovLength() => Gov;

            public override int GetWidth() => 960;

            public override int GetHeight() => 540;

            public override int GetOriginalWidth() => 1920;

            public override int GetOriginalHeight() => 1080;

            public override bool IsHardwareDecoded() => false;

            public override double GetDecodeAvgDelayMs() => 0;

            public override double GetDecodeMaxDelayMs() => 0;
        }

        [Fact]
        public void NoFramesGiveNoStatistics()
        {
            Assert.Equal(string.Empty, new ViewerStatisticHolder().GetStatisticString());
        }

        [Fact]
        public void ReceivedFramesGiveFormatSizeRateAndBitrate()
        {
            var holder = new ViewerStatisticHolder();
            int firstFrames = 0;
            holder.OnDecodedFirstFrame = () => firstFrames++;
            DateTime start = DateTime.UtcNow;
            for (int i = 0; i < 10; i++)
            {
                var frame = new Frame { Time = start.AddMilliseconds(i * 40), Gov = 24 };
                holder.CalculateReceiveStatisticsAndChangeAvgDelay(frame);
                holder.CalculateDecodeStatistics(frame);
            }

            Assert.Equal("H.264 1920x1080 25.0 fps 1.9 Mbit/s", holder.GetStatisticString());
            Assert.Equal("H.264 1920x1080 25.0 fps 1.9 Mbit/s GOV=25", holder.GetStatisticString(true));
            Assert.Equal(1, firstFrames);
            Assert.True(holder.IsDecodedAnyFrame);
            Assert.Equal((960, 540), (holder.IsDecodedFirstFrameWidth, holder.IsDecodedFirstFrameHeight));

            holder.ClearStatistics();
            Assert.Equal(string.Empty, holder.GetStatisticString());
        }

        private class Cell : IRenderableCell
        {
            public event Action StateChanged;

            public Guid Id { get; } = Guid.NewGuid();

            public bool IsReadyForRendering => false;

            public void RenderBufferedVideoFrame(DateTime nowUtc, IRenderStatisticCollector renderStatisticCollector)
            {
                StateChanged?.Invoke();
            }
        }

        [Fact]
        public void DebugStatisticsShowReceiveDecodeDrawAndRenderLines()
        {
            var holder = new ViewerStatisticHolder();
            var cell = new Cell();
            using (var service = new GlobalRenderService(60000))
            {
                service.AddToRendering(cell);
                service.SetIsCalculateDebugStatistic(true);
                holder.Initialize(cell, service);
                DateTime start = DateTime.UtcNow;
                for (int i = 0; i < 6; i++)
                {
                    var frame = new Frame { Time = start.AddMilliseconds(i * 40) };
                    holder.CalculateReceiveStatisticsAndChangeAvgDelay(frame);
                    service.Collect(cell, frame.Time);
                }

                string text = holder.GetDebugStatisticString();

                Assert.StartsWith("Rcv:040|040|040 Dec:", text);
                Assert.Contains("Width: 0, Height: 0", text);
                Assert.Contains("Render: ", text);
                Assert.Contains("Stat:", text);
            }
        }

        [Fact]
        public void DebugStatisticsNeedARenderService()
        {
            var holder = new ViewerStatisticHolder();

            Assert.Equal(string.Empty, holder.GetDebugStatisticString());
            holder.CalculateDebugInfo = false;
            Assert.Equal(string.Empty, holder.GetDebugStatisticString());
        }
    }
}
