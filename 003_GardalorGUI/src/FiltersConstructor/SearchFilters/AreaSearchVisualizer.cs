using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Gardalor.Search;

namespace Gardalor.GUI.FiltersConstructor.SearchFilters
{
    /// <summary>
    /// Кадр архива, на котором мышью задают область (фильтр по положению) или линию (фильтр по пересечению линии).
    /// </summary>
    internal class AreaSearchVisualizer : SearchFilterBaseUc
    {
        private readonly Canvas _canvas = new Canvas { Background = Brushes.Transparent, ClipToBounds = true };
        private readonly Rectangle _zone = new Rectangle { Stroke = Brushes.Red, StrokeThickness = 2 };
        private readonly Line _line = new Line { Stroke = Brushes.Red, StrokeThickness = 2 };
        private readonly bool _drawsLine;
        private Point _start;

        public AreaSearchVisualizer(ArchiveGetFrameHelper archiveGetFrameHelper, bool drawsLine)
        {
            _drawsLine = drawsLine;
            _canvas.Children.Add(drawsLine ? (UIElement)_line : _zone);
            var grid = new Grid { Width = 480, Height = 270 };
            grid.Children.Add(new Image { Source = archiveGetFrameHelper.GetFrame(), Stretch = Stretch.Fill });
            grid.Children.Add(_canvas);
            Content = grid;

            _canvas.MouseLeftButtonDown += (s, e) =>
            {
                _start = e.GetPosition(_canvas);
                _canvas.CaptureMouse();
            };
            _canvas.MouseMove += (s, e) =>
            {
                if (_canvas.IsMouseCaptured)
                    Draw(_start, e.GetPosition(_canvas));
            };
            _canvas.MouseLeftButtonUp += (s, e) => _canvas.ReleaseMouseCapture();
        }

        private void Draw(Point start, Point end)
        {
            var size = new Size(_canvas.ActualWidth, _canvas.ActualHeight);
            var relativeStart = new Point(start.X / size.Width, start.Y / size.Height);
            var relativeEnd = new Point(end.X / size.Width, end.Y / size.Height);
            if (_drawsLine)
            {
                _line.X1 = start.X;
                _line.Y1 = start.Y;
                _line.X2 = end.X;
                _line.Y2 = end.Y;
                var settings = (LineCrossSearchFilterSettings)DataContext;
                settings.Start = relativeStart;
                settings.End = relativeEnd;
                return;
            }

            var zone = new Rect(start, end);
            Canvas.SetLeft(_zone, zone.X);
            Canvas.SetTop(_zone, zone.Y);
            _zone.Width = zone.Width;
            _zone.Height = zone.Height;
            ((PositionSearchFilterSettings)DataContext).Zone = new Rect(relativeStart, relativeEnd);
        }
    }
}
