using System;

namespace Gardalor
{
    [Serializable]
    public struct Int32Size : IEquatable<Int32Size>
    {
        public static readonly Int32Size Empty = new Int32Size(0, 0);

        public Int32Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public bool IsEmpty => Width <= 0 || Height <= 0;

        public bool Equals(Int32Size other)
        {
            return Width == other.Width && Height == other.Height;
        }

        public override bool Equals(object obj)
        {
            return obj is Int32Size other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Width * 397 ^ Height;
        }

        public static bool operator ==(Int32Size left, Int32Size right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Int32Size left, Int32Size right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return $"{Width}x{Height}";
        }
    }
}
