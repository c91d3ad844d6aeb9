using System;

namespace Gardalor
{
    [Serializable]
    public struct FrameId : IEquatable<FrameId>
    {
        public readonly Guid Value;

        public FrameId(Guid value)
        {
            Value = value;
        }

        public bool Equals(FrameId other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is FrameId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public static bool operator ==(FrameId left, FrameId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(FrameId left, FrameId right)
        {
            return !left.Equals(right);
        }
    }
}
