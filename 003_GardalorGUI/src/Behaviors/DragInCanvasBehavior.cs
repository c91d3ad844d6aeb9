/*
 * Lets the left mouse button drag an element whose visual parent is a Canvas, by writing the
 * element's Canvas.Top and Canvas.Left. Button down records where inside the element it was
 * grabbed and captures the mouse. Each move places the element so that grab point stays under the
 * cursor, and button up releases capture. With IsCenterStaysInBounds set, positions are clamped so
 * the element's centre cannot leave the canvas.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Gardalor.GUI.Behaviors
{
    internal class DragInCanvasBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty IsCenterStaysInBoundsProperty =
            DependencyProperty.Register(nameof(IsCenterStaysInBounds), typeof(bool), typeof(DragInCanvasBehavior), new PropertyMetadata(false));

        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register(nameof(IsEnabled), typeof(bool), typeof(DragInCanvasBehavior), new PropertyMetadata(true));

        /// <summary>
        /// Looked up once from the visual parent on the first press and reused afterwards. It stays
        /// null when the parent is not a Canvas, and dragging then never starts.
        /// </summary>
        private Canvas _canvas;
        private bool _isDragging;
        private Point _mouseOffset;

        public bool IsCenterStaysInBounds
        {
            get => (bool)GetValue(IsCenterStaysInBoundsProperty);
            set => SetValue(IsCenterStaysInBoundsProperty, value);
        }

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            AssociatedObject.MouseLeftButtonUp += AssociatedObject_MouseLeftButtonUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseMove -= AssociatedObject_MouseMove;
            AssociatedObject.MouseLeftButtonUp -= AssociatedObject_MouseLeftButtonUp;
        }

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_canvas == null)
            {
                _canvas = VisualTreeHelper.GetParent(AssociatedObject) as Canvas;
            }

            if (!IsEnabled || _canvas == null)
            {
                return;
            }
            _isDragging = true;
            // Offset of the press inside the element. Later canvas positions subtract it, so the
            // element does not jump to put its corner under the cursor.
            _mouseOffset = e.GetPosition(AssociatedObject);
            // Capture keeps MouseMove and MouseLeftButtonUp coming to this element even when the
            // cursor leaves it.
            AssociatedObject.CaptureMouse();
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isDragging && !AssociatedObject.IsMouseCaptured)
                _isDragging = false;

            // Disabling mid-drag only stops movement; the button-up handler still releases
            // capture.
            if (!IsEnabled)
                return;

            if (_isDragging)
            {
                var canvasLocation = e.GetPosition(_canvas);

                var newTop = GetCanvasTop(canvasLocation);
                AssociatedObject.SetValue(Canvas.TopProperty, newTop);

                var newLeft = GetCanvasLeft(canvasLocation);
                AssociatedObject.SetValue(Canvas.LeftProperty, newLeft);
            }
        }

        private double GetCanvasTop(Point point)
        {
            var newTop = point.Y - _mouseOffset.Y;
            // The limits let the element hang half outside the canvas, so its centre ranges from 0
            // to the canvas height.
            var minTop = -AssociatedObject.ActualHeight / 2;
            var maxTop = _canvas.ActualHeight - AssociatedObject.ActualHeight / 2;
            return ChoseValueBetween(newTop, minTop, maxTop);
        }

        private double GetCanvasLeft(Point point)
        {
            var newLeft = point.X - _mouseOffset.X;
            var minLeft = -AssociatedObject.ActualWidth / 2;
            var maxLeft = _canvas.ActualWidth - AssociatedObject.ActualWidth / 2;
            return ChoseValueBetween(newLeft, minLeft, maxLeft);
        }

        /// <summary>
        /// Example: canvas 400 wide and element 100 wide give minLeft -50 and maxLeft 350. A
        /// requested 380 becomes 350, which puts the centre on the right edge. With
        /// IsCenterStaysInBounds off, the value passes unchanged.
        /// </summary>
        private double ChoseValueBetween(double value, double minValue, double maxValue)
        {
            var isTooSmall = value < minValue;
            var isTooBig = value > maxValue;
            if (!IsCenterStaysInBounds)
                return value;
            if (isTooSmall)
                value = minValue;
            else if (isTooBig)
                value = maxValue;

            return value;
        }

        private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isDragging)
            {
                AssociatedObject.ReleaseMouseCapture();
                _isDragging = false;
            }
        }
    }
}
