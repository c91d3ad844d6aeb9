/*
 * Wraps a WPF point so that bindings see changes to X and Y. It offers the value as a WPF point or
 * as a single-precision drawing point.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Drawing;
using Point = System.Windows.Point;

namespace Gardalor.GUI
{
    public class ObservablePoint : INotifyPropertyChanged
    {
        private Point _point;

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservablePoint()
        {
        }

        public ObservablePoint(Point point)
        {
            _point = point;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var onPropertyChanged = PropertyChanged;
            if (onPropertyChanged != null)
            {
                onPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public double X
        {
            get { return _point.X; }
            set
            {
                // Assignments equal to the current value, or NaN, are ignored and raise no event.
                // For example, with X at 5, setting 5 or NaN leaves X at 5 and stays silent.
                if (value == _point.X || Double.IsNaN(value))
                {
                    return;
                }
                _point.X = value;
                OnPropertyChanged("X");
            }
        }

        public double Y
        {
            get { return _point.Y; }
            set
            {
                if (value == _point.Y || Double.IsNaN(value))
                {
                    return;
                }
                _point.Y = value;
                OnPropertyChanged("Y");
            }
        }

        public Point GetPoint()
        {
            return _point;
        }

        public PointF GetPointF()
        {
            // Coordinates are narrowed to float, so values beyond float precision are rounded.
            return new PointF((float) _point.X, (float) _point.Y);
        }
    }
}
