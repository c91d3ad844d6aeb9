using System;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    public struct StreamSizeStatistic : IEquatable<StreamSizeStatistic>
    {
        public StreamSizeStatistic(Int32Size size)
        {
            Size = size;
        }

        public Int32Size Size { get; }

        public bool Equals(StreamSizeStatistic other)
        {
            return Size == other.Size;
        }

        public override bool Equals(object obj)
        {
            return obj is StreamSizeStatistic other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Size.GetHashCode();
        }
    }
}
