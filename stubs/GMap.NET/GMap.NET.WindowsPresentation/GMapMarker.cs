// Stand-in for GMap.NET: map control without tile fetching.
using System.Windows;
using System.Windows.Controls;

namespace GMap.NET.WindowsPresentation
{
    /// <summary>
    /// A point on the map shown by its Shape. The Shape's top-left is put at the projected Position plus Offset.
    /// </summary>
    public class GMapMarker
    {
        private PointLatLng _position;
        private UIElement _shape;
        private Point _offset;

        public GMapMarker(PointLatLng pos)
        {
            _position = pos;
        }

        public PointLatLng Position
        {
            get { return _position; }
            set
            {
                if (_position == value)
                {
                    return;
                }

                _position = value;
                Map?.UpdateMarkerLocalPosition(this);
            }
        }

        public UIElement Shape
        {
            get { return _shape; }
            set
            {
                if (ReferenceEquals(_shape, value))
                {
                    return;
                }

                var oldShape = _shape;
                _shape = value;
                Map?.OnMarkerShapeChanged(this, oldShape);
            }
        }

        public Point Offset
        {
            get { return _offset; }
            set
            {
                if (_offset == value)
                {
                    return;
                }

                _offset = value;
                Map?.UpdateMarkerLocalPosition(this);
            }
        }

        public int LocalPositionX { get; private set; }

        public int LocalPositionY { get; private set; }

        internal GMapControl Map { get; set; }

        internal void SetLocalPosition(int x, int y)
        {
            LocalPositionX = x;
            LocalPositionY = y;

            if (_shape != null)
            {
                Canvas.SetLeft(_shape, x);
                Canvas.SetTop(_shape, y);
            }
        }
    }
}
