using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Gardalor.GUI.HelpScreen;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Слой выбора объекта для межкамерного сопровождения поверх ячейки сетки: рамки найденных объектов,
    /// щелчок по рамке начинает сопровождение, Esc или правая кнопка закрывают слой.
    /// </summary>
    public class CrossCameraTrackingCanvasView : UserControl
    {
        private readonly CrossCameraTrackingCanvasViewModel _viewModel;
        private readonly Canvas _canvas = new Canvas { Background = Brushes.Transparent };

        public CrossCameraTrackingCanvasView(CrossCameraTrackingCanvasViewModel viewModel, HelpConstructor helpConstructor)
        {
            _viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            Content = _canvas;
            Focusable = true;
            _viewModel.Patterns.CollectionChanged += OnPatternsChanged;
            SizeChanged += (s, e) => DrawPatterns();
            MouseRightButtonUp += (s, e) => _viewModel.Close();
            KeyDown += OnKeyDown;
            Loaded += (s, e) => Focus();
            Unloaded += (s, e) => _viewModel.Patterns.CollectionChanged -= OnPatternsChanged;
        }

        private void OnPatternsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DrawPatterns();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                _viewModel.Close();
            }
        }

        private void DrawPatterns()
        {
            _canvas.Children.Clear();
            foreach (var pattern in _viewModel.Patterns)
            {
                var rect = pattern.MotionObjectRect;
                var frame = new Rectangle
                {
                    Width = rect.Width * ActualWidth,
                    Height = rect.Height * ActualHeight,
                    Stroke = Brushes.Orange,
                    StrokeThickness = 2,
                    Fill = Brushes.Transparent,
                    Cursor = Cursors.Hand,
                    ToolTip = pattern.CurrentPatternTime.ToLocalTime().ToString("G")
                };
                Canvas.SetLeft(frame, rect.X * ActualWidth);
                Canvas.SetTop(frame, rect.Y * ActualHeight);
                var selected = pattern;
                frame.MouseLeftButtonUp += (s, e) =>
                {
                    e.Handled = true;
                    _viewModel.SelectPattern(selected);
                };
                _canvas.Children.Add(frame);
            }
        }
    }
}
