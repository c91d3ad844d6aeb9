using System;

namespace Gardalor.Buffering
{
    public abstract class VideoFrame
    {
        public abstract DateTime GetTimestamp();

        public abstract DateTime GetReceiveTime();

        public abstract int GetDataSize();

        public abstract FrameEncodingFormats GetEncodingFormat();

        public abstract int GetGovLength();

        public abstract int GetWidth();

        public abstract int GetHeight();

        public abstract int GetOriginalWidth();

        public abstract int GetOriginalHeight();

        public abstract bool IsHardwareDecoded();

        public abstract double GetDecodeAvgDelayMs();

        public abstract double GetDecodeMaxDelayMs();
    }
}
