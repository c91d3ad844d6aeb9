using System;
using System.Windows.Media;

namespace Gardalor.GUI
{
    /// <summary>
    /// Key of a cached hatch brush: the solid brush it hatches and the hatch scale.
    /// </summary>
    internal struct HatchBrushParameters : IEquatable<HatchBrushParameters>
    {
        private readonly Brush _solidColorBrush;
        private readonly double _hatchScale;

        public HatchBrushParameters(Brush solidColorBrush, double hatchScale)
        {
            _solidColorBrush = solidColorBrush;
            _hatchScale = hatchScale;
        }

        public bool Equals(HatchBrushParameters other)
        {
            return Equals(_solidColorBrush, other._solidColorBrush) && _hatchScale.Equals(other._hatchScale);
        }

        public override bool Equals(object obj)
        {
            return obj is HatchBrushParameters other && Equals(other);
        }

        public override int GetHashCode()
        {
            return ((_solidColorBrush != null ? _solidColorBrush.GetHashCode() : 0) * 397) ^ _hatchScale.GetHashCode();
        }
    }
}
