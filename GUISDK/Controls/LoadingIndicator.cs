using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace GUISDK.Controls
{
    public class LoadingIndicator : ContentControl
    {
        private const double RingSize = 24;

        private readonly RotateTransform _rotation = new RotateTransform();

        public LoadingIndicator()
        {
            Focusable = false;
            IsTabStop = false;

            var ring = new Ellipse
            {
                Width = RingSize,
                Height = RingSize,
                StrokeThickness = 3,
                StrokeDashArray = new DoubleCollection { 4, 2 },
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = _rotation
            };
            ring.SetBinding(Shape.StrokeProperty, new Binding(nameof(Foreground)) { Source = this });
            Content = ring;

            Loaded += (sender, args) => Start();
            Unloaded += (sender, args) => Stop();
        }

        public void Stop()
        {
            _rotation.BeginAnimation(RotateTransform.AngleProperty, null);
        }

        private void Start()
        {
            var animation = new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1))
            {
                RepeatBehavior = RepeatBehavior.Forever
            };
            _rotation.BeginAnimation(RotateTransform.AngleProperty, animation);
        }
    }
}
