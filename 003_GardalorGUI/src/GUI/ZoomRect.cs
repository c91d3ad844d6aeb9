using System;

namespace Gardalor.GUI
{
    public sealed class ZoomRect : IDigitalZoomRect, IEquatable<ZoomRect>
    {
        public ZoomRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; }

        public double Y { get; }

        public double Width { get; }

        public double Height { get; }

        public double WidthNorm => Width;

        public static ZoomRect CreateEmpty()
        {
            return new ZoomRect(0, 0, 1, 1);
        }

        public bool IsNormalRect()
        {
            return X <= 0 && Y <= 0 && Width >= 1 && Height >= 1;
        }

        public bool Equals(ZoomRect other)
        {
            return other != null && X.Equals(other.X) && Y.Equals(other.Y) && Width.Equals(other.Width) && Height.Equals(other.Height);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ZoomRect);
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode() * 7 ^ Width.GetHashCode() * 13 ^ Height.GetHashCode() * 31;
        }
    }
}
