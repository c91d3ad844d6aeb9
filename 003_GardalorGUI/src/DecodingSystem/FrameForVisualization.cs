using System;
using Gardalor.Buffering;
using Gardalor.GUI;

namespace Gardalor.DecodingSystem
{
    /// <summary>
    /// Декодированный кадр, готовый к показу, со сведениями о принятом кадре для статистики.
    /// </summary>
    public class FrameForVisualization : VideoFrame, IDisposable
    {
        private readonly FrameEncodingFormats _encodingFormat;
        private readonly int _dataSize;
        private readonly DateTime _receiveTime;
        private readonly int _originalWidth;
        private readonly int _originalHeight;
        private readonly double _decodeDelayMs;

        public FrameForVisualization(IVideoFrame videoFrame, FrameEncodingFormats encodingFormat, int dataSize, DateTime receiveTime,
            DateTime decodedTime, int originalWidth, int originalHeight, double decodeDelayMs)
        {
            VideoFrame = videoFrame ?? throw new ArgumentNullException(nameof(videoFrame));
            _encodingFormat = encodingFormat;
            _dataSize = dataSize;
            _receiveTime = receiveTime;
            DecodedTime = decodedTime;
            _originalWidth = originalWidth;
            _originalHeight = originalHeight;
            _decodeDelayMs = decodeDelayMs;
        }

        public IVideoFrame VideoFrame { get; }

        public int FrameWidth => VideoFrame.Width;

        public DateTime DecodedTime { get; }

        /// <summary>
        /// Кадр без сведений о приёме (повтор последнего кадра после смены преобразования).
        /// </summary>
        public static FrameForVisualization FromVideoFrame(IVideoFrame videoFrame)
        {
            if (videoFrame == null)
            {
                return null;
            }
            return new FrameForVisualization(videoFrame, FrameEncodingFormats.Undefined, 0, DateTime.UtcNow, DateTime.UtcNow,
                videoFrame.Width, videoFrame.Height, 0);
        }

        public FrameForVisualization GetOrCreateTransformedVersion(IViewerTransformer viewerTransformer)
        {
            var sharedMemoryVideoFrame = VideoFrame as SharedMemoryVideoFrame;
            IVideoFrame transformed = sharedMemoryVideoFrame != null
                ? viewerTransformer.TryTransformFrame(sharedMemoryVideoFrame)
                : null;
            if (transformed == null)
            {
                return null;
            }
            return new FrameForVisualization(transformed, _encodingFormat, _dataSize, _receiveTime, DecodedTime,
                _originalWidth, _originalHeight, _decodeDelayMs);
        }

        public override DateTime GetTimestamp() => VideoFrame.Timestamp;

        public override DateTime GetReceiveTime() => _receiveTime;

        public override int GetDataSize() => _dataSize;

        public override FrameEncodingFormats GetEncodingFormat() => _encodingFormat;

        public override int GetGovLength() => 0;

        public override int GetWidth() => VideoFrame.Width;

        public override int GetHeight() => VideoFrame.Height;

        public override int GetOriginalWidth() => _originalWidth;

        public override int GetOriginalHeight() => _originalHeight;

        public override bool IsHardwareDecoded() => false;

        public override double GetDecodeAvgDelayMs() => _decodeDelayMs;

        public override double GetDecodeMaxDelayMs() => _decodeDelayMs;

        public void Dispose()
        {
            VideoFrame.Dispose();
        }
    }
}
