using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GUISDK.Controls
{
    /// <summary>
    /// Выбор области кадра мышью: показывает кадр и прямоугольник выбранной области (в долях размера кадра).
    /// </summary>
    public class RegionSelector : UserControl, IDisposable
    {
        private readonly Canvas _canvas = new Canvas { Background = Brushes.Black };
        private readonly Rectangle _rectangle = new Rectangle { Stroke = Brushes.Orange, StrokeThickness = 2 };
        private Point? _dragStart;

        public Rect RelativeRect { get; private set; }

        public void Initialize(RegionSelectorParams regionSelectorParams, int width, int height, Rect initRect)
        {
            _canvas.Width = width;
            _canvas.Height = height;
            _canvas.Children.Clear();
            _canvas.Children.Add(new Image { Source = regionSelectorParams.Image, Width = width, Height = height, Stretch = Stretch.Fill });
            _canvas.Children.Add(_rectangle);
            _canvas.MouseLeftButtonDown += OnMouseLeftButtonDown;
            _canvas.MouseMove += OnMouseMove;
            _canvas.MouseLeftButtonUp += OnMouseLeftButtonUp;
            Content = _canvas;
            SetRelativeRect(initRect);
        }

        public void Dispose()
        {
            _canvas.MouseLeftButtonDown -= OnMouseLeftButtonDown;
            _canvas.MouseMove -= OnMouseMove;
            _canvas.MouseLeftButtonUp -= OnMouseLeftButtonUp;
            _canvas.Children.Clear();
        }

        private void SetRelativeRect(Rect relativeRect)
        {
            RelativeRect = relativeRect;
            Canvas.SetLeft(_rectangle, relativeRect.X * _canvas.Width);
            Canvas.SetTop(_rectangle, relativeRect.Y * _canvas.Height);
            _rectangle.Width = relativeRect.Width * _canvas.Width;
            _rectangle.Height = relativeRect.Height * _canvas.Height;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStart = e.GetPosition(_canvas);
            _canvas.CaptureMouse();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragStart == null)
                return;

            var start = _dragStart.Value;
            var end = e.GetPosition(_canvas);
            var rect = Rect.Intersect(new Rect(start, end), new Rect(0, 0, _canvas.Width, _canvas.Height));
            if (rect.IsEmpty || rect.Width < 1 || rect.Height < 1)
                return;

            SetRelativeRect(new Rect(rect.X / _canvas.Width, rect.Y / _canvas.Height, rect.Width / _canvas.Width, rect.Height / _canvas.Height));
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _dragStart = null;
            _canvas.ReleaseMouseCapture();
        }
    }
}
