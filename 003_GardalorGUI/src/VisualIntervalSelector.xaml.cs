/*
 * Turns mouse drags on two triangular handles and the shaded band between them into a start and
 * end time on a timeline running from MinDateTimeUtc to MaxDateTimeUtc across the control's width.
 * Every change to one of the four date properties or to the control's size goes through Update,
 * which repositions the left handle, the right handle and then the band from the current dates. A
 * mouse-down on a piece records its grab offset or starting dates and captures the mouse on
 * MainContainer. Mouse-move then writes new dates, which redraw the control through the same path,
 * and mouse-up ends the drag and releases the capture.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gardalor.GUI
{
    public partial class VisualIntervalSelector : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Offset added to the cursor's X while a handle is dragged, so the date is taken from the
        /// handle's reference point rather than the cursor itself; it is reset to zero on mouse-up.
        /// </summary>
        private double _mousePositionXDelta;

        /// <summary>
        /// Holds the cursor ticks and the interval at the start of a band drag, so each move shifts
        /// the original interval rather than adding up small steps.
        /// </summary>
        private readonly DateTimeDeltaHolder _dateTimeDeltaHolder = new DateTimeDeltaHolder();
        /// <summary>
        /// At most one of these three drag flags is true at a time; mouse-move does nothing while
        /// all are false, and mouse-up clears them all.
        /// </summary>
        private bool _isLeftSideDragging;
        private bool _isRightSideDragging;
        private bool _isInnerAreaDragging;

        public VisualIntervalSelector()
        {
            InitializeComponent();
            SizeChanged += OnSizeChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty IntervalStartDateTimeUtcProperty =
            DependencyProperty.Register(
               "IntervalStartDateTimeUtc",
               typeof(DateTime),
               typeof(VisualIntervalSelector),
               new PropertyMetadata(DateTime.Now, DateTimePropertyChangedCallback));

        /// <summary>
        /// Bindings and styles call SetValue directly, so the equality check here only applies to
        /// code that assigns through the property.
        /// </summary>
        public DateTime IntervalStartDateTimeUtc
        {
            get => (DateTime)GetValue(IntervalStartDateTimeUtcProperty);
            set
            {
                if (value == IntervalStartDateTimeUtc)
                    return;

                SetValue(IntervalStartDateTimeUtcProperty, value);
            }
        }

        public static readonly DependencyProperty IntervalEndDateTimeUtcProperty =
            DependencyProperty.Register(
               "IntervalEndDateTimeUtc",
               typeof(DateTime),
               typeof(VisualIntervalSelector),
               new PropertyMetadata(DateTime.Now, DateTimePropertyChangedCallback));

        public DateTime IntervalEndDateTimeUtc
        {
            get => (DateTime)GetValue(IntervalEndDateTimeUtcProperty);
            set
            {
                if (value == IntervalEndDateTimeUtc)
                    return;

                SetValue(IntervalEndDateTimeUtcProperty, value);
            }
        }

        public static readonly DependencyProperty MinDateTimeUtcProperty =
            DependencyProperty.Register(
               "MinDateTimeUtc",
               typeof(DateTime),
               typeof(VisualIntervalSelector),
               new PropertyMetadata(DateTime.MinValue, DateTimePropertyChangedCallback));

        /// <summary>
        /// Left edge of the timeline; the default DateTime.MinValue together with the MaxValue
        /// default keeps Update drawing as long as Max stays above Min.
        /// </summary>
        public DateTime MinDateTimeUtc
        {
            get => (DateTime)GetValue(MinDateTimeUtcProperty);
            set => SetValue(MinDateTimeUtcProperty, value);
        }

        public static readonly DependencyProperty MaxDateTimeUtcProperty =
            DependencyProperty.Register(
               "MaxDateTimeUtc",
               typeof(DateTime),
               typeof(VisualIntervalSelector),
               new PropertyMetadata(DateTime.MaxValue, DateTimePropertyChangedCallback));

        public DateTime MaxDateTimeUtc
        {
            get => (DateTime)GetValue(MaxDateTimeUtcProperty);
            set => SetValue(MaxDateTimeUtcProperty, value);
        }

        public static readonly DependencyProperty HandleMouseUpAndDownEventsProperty =
            DependencyProperty.Register(
                "HandleMouseUpAndDownEvents",
                typeof(bool),
                typeof(VisualIntervalSelector),
                new PropertyMetadata(false));

        /// <summary>
        /// When true, every mouse handler marks its routed event handled, so parents of this
        /// control do not also react to clicks, moves and wheel turns over it.
        /// </summary>
        public bool HandleMouseUpAndDownEvents
        {
            get => (bool)GetValue(HandleMouseUpAndDownEventsProperty);
            set => SetValue(HandleMouseUpAndDownEventsProperty, value);
        }

        /// <summary>
        /// Shared by all four date properties, so changing any bound, or either end of the
        /// interval, redraws the handles and then raises PropertyChanged.
        /// </summary>
        private static void DateTimePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var visualIntervalSelector = (VisualIntervalSelector)dependencyObject;
            visualIntervalSelector.Update();
            visualIntervalSelector.OnPropertyChanged();
        }

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(
                "IsActive",
                typeof(bool),
                typeof(VisualIntervalSelector),
                new PropertyMetadata(false));

        /// <summary>
        /// Update does nothing while this is false, and no callback is registered here, so
        /// switching it on redraws only at the next date or size change.
        /// </summary>
        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public static readonly DependencyProperty IsLeftSideHighlightingProperty =
            DependencyProperty.Register(
                "IsLeftSideHighlighting",
                typeof(bool),
                typeof(VisualIntervalSelector),
                new PropertyMetadata(false));

        public bool IsLeftSideHighlighting
        {
            get => (bool)GetValue(IsLeftSideHighlightingProperty);
            set => SetValue(IsLeftSideHighlightingProperty, value);
        }

        public static readonly DependencyProperty IsRightSideHighlightingProperty =
            DependencyProperty.Register(
                "IsRightSideHighlighting",
                typeof(bool),
                typeof(VisualIntervalSelector),
                new PropertyMetadata(false));

        public bool IsRightSideHighlighting
        {
            get => (bool)GetValue(IsRightSideHighlightingProperty);
            set => SetValue(IsRightSideHighlightingProperty, value);
        }

        /// <summary>
        /// Skips drawing when inactive, when the timeline has no length, or while start is past
        /// end, which can happen briefly between the two writes of a band drag. An interval shorter
        /// than a second has one second added to its end. For example, start 10:00:00 and end
        /// 10:00:00 gives end 10:00:01, and that write re-enters this method through the property
        /// callback and then passes the check.
        /// </summary>
        private void Update()
        {
            if (!IsActive || MaxDateTimeUtc <= MinDateTimeUtc || IntervalStartDateTimeUtc > IntervalEndDateTimeUtc)
                return;

            if (IntervalEndDateTimeUtc < IntervalStartDateTimeUtc.AddSeconds(1))
                IntervalEndDateTimeUtc = IntervalEndDateTimeUtc.AddSeconds(1);

            UpdateLeftSide();
            UpdateRightSide();
            UpdateInnerArea();
        }

        /// <summary>
        /// Shifts the 10-wide handle back by its width minus 5, so its right half covers the start
        /// position. With the start at x=100, the margin is 95 and the handle spans 95 to 105.
        /// </summary>
        private void UpdateLeftSide()
        {
            var margin = ConvertDateTimeToMargin(IntervalStartDateTimeUtc);
            margin.Left = margin.Left - LeftSideLabel.Width + 5;
            LeftSideLabel.Margin = margin;
        }

        /// <summary>
        /// The right handle starts 4 to the left of the end position. With the end at x=300, the
        /// margin is 296.
        /// </summary>
        private void UpdateRightSide()
        {
            var margin = ConvertDateTimeToMargin(IntervalEndDateTimeUtc);
            margin.Left = margin.Left - 4;
            RightSideLabel.Margin = margin;
        }

        /// <summary>
        /// Must run after both handles are placed, because it reads their margins. With handles at
        /// 95 and 296, the band starts at 95+10-6=99 and is 296-105+11=202 wide, reaching from one
        /// unit before the start to one unit past the end.
        /// </summary>
        private void UpdateInnerArea()
        {
            var margin = LeftSideLabel.Margin;
            margin.Left += LeftSideLabel.Width;
            InnerArea.Margin = new Thickness(margin.Left - 6, 0, 0, 0);

            var width = RightSideLabel.Margin.Left - margin.Left + 11;
            InnerArea.Width = width;
        }

        /// <summary>
        /// Only the left margin carries the position, because every child grid is left-aligned
        /// inside MainContainer.
        /// </summary>
        private Thickness ConvertDateTimeToMargin(DateTime dateTime)
        {
            var absolutePosition = MousePositionConverter.DateTimeToAbsolutePosition(dateTime, MinDateTimeUtc, MaxDateTimeUtc, ActualWidth);
            return new Thickness(absolutePosition, 0, 0, 0);
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            Update();
        }

        private void OnMainContainerMouseMove(object sender, MouseEventArgs e)
        {
            if (!_isLeftSideDragging && !_isRightSideDragging && !_isInnerAreaDragging)
                return;

            // The cursor is read relative to MainContainer, which is also what GetMousePositionX
            // uses when the delta is taken at mouse-down.
            var positionX = e.GetPosition(MainContainer).X;
            var dateTimeUtc = MousePositionConverter.AbsolutePositionToDateTime(positionX + _mousePositionXDelta, ActualWidth, MinDateTimeUtc, MaxDateTimeUtc);

            // When a dragged handle meets or passes the other, the new date goes to the opposite
            // end and the drag switches to the other handle, so the handles swap roles instead of
            // inverting the interval. The highlight flags stay as they were.
            if (_isLeftSideDragging)
            {
                if (dateTimeUtc >= IntervalEndDateTimeUtc)
                {
                    IntervalEndDateTimeUtc = dateTimeUtc;
                    _isLeftSideDragging = false;
                    _isRightSideDragging = true;
                }
                else
                    IntervalStartDateTimeUtc = dateTimeUtc;
            }
            else if (_isRightSideDragging)
            {
                if (dateTimeUtc <= IntervalStartDateTimeUtc)
                {
                    IntervalStartDateTimeUtc = dateTimeUtc;
                    _isLeftSideDragging = true;
                    _isRightSideDragging = false;
                }
                else
                    IntervalEndDateTimeUtc = dateTimeUtc;
            }
            else if (_isInnerAreaDragging)
            {
                // Both ends move by the same number of ticks, so the duration is kept. For
                // example, a grab at 12:00 on 11:00–13:00 followed by a move to 12:30 gives
                // 11:30–13:30.
                var deltaTicks = dateTimeUtc.Ticks - _dateTimeDeltaHolder.StartDragTicks;
                var newStartDateTime = _dateTimeDeltaHolder.StartDateTime.AddTicks(deltaTicks);
                var newEndDateTime = _dateTimeDeltaHolder.EndDateTime.AddTicks(deltaTicks);

                // Start is written before end, so when moving later Update may briefly see start
                // past the old end and skip drawing; the write to end then redraws.
                IntervalStartDateTimeUtc = newStartDateTime;
                IntervalEndDateTimeUtc = newEndDateTime;
            }

            if (HandleMouseUpAndDownEvents)
            {
                e.Handled = true;
            }
        }

        private void OnMainContainerMouseUp(object sender, MouseButtonEventArgs e)
        {
            _isLeftSideDragging = false;
            _isRightSideDragging = false;
            _isInnerAreaDragging = false;
            _mousePositionXDelta = 0;

            IsLeftSideHighlighting = false;
            IsRightSideHighlighting = false;

            // A drag may end with the handles crossed or equal, so the interval is forced to at
            // least one second past start before the mouse is released.
            if (IntervalEndDateTimeUtc <= IntervalStartDateTimeUtc)
                IntervalEndDateTimeUtc = IntervalStartDateTimeUtc.AddSeconds(1);

            ReleaseMouse();

            if (HandleMouseUpAndDownEvents)
            {
                e.Handled = true;
            }
        }

        private void OnMainContainerMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (HandleMouseUpAndDownEvents)
            {
                e.Handled = true;
            }
        }

        private void OnLeftSideLabelMouseDown(object sender, MouseButtonEventArgs e)
        {
            _isLeftSideDragging = true;
            // The reference point is the left handle's right edge. With margin 95 and the cursor
            // at 97, the delta is 105-97=8, so a move to x=150 converts x=158.
            KeepMousePositionDelta(LeftSideLabel.Margin.Left + LeftSideLabel.Width);
            CaptureMouseIntoContainer();

            IsLeftSideHighlighting = true;

            if (HandleMouseUpAndDownEvents)
            {
                e.Handled = true;
            }
        }

        private void OnRightSideLabelMouseDown(object sender, MouseButtonEventArgs e)
        {
            _isRightSideDragging = true;
            // The reference point is the right handle's left edge, which is 4 before the end
            // position.
            KeepMousePositionDelta(RightSideLabel.Margin.Left);
            CaptureMouseIntoContainer();

            IsRightSideHighlighting = true;

            if (HandleMouseUpAndDownEvents)
            {
                e.Handled = true;
            }
        }

        private void OnInnerAreaMouseDown(object sender, MouseButtonEventArgs e)
        {
            _isInnerAreaDragging = true;
            // The band drag uses no position offset; the cursor's date at mouse-down becomes the
            // base that later moves are measured from.
            UpdateDragDeltaHolder();
            CaptureMouseIntoContainer();

            IsLeftSideHighlighting = true;
            IsRightSideHighlighting = true;

            if (HandleMouseUpAndDownEvents)
            {
                e.Handled = true;
            }
        }

        private void KeepMousePositionDelta(double positionRelateiveToControl)
        {
            var absolutePosition = GetMousePositionX();
            _mousePositionXDelta = positionRelateiveToControl - absolutePosition;
        }

        private void UpdateDragDeltaHolder()
        {
            var absolutePosition = GetMousePositionX();
            var dateTimeUtc = MousePositionConverter.AbsolutePositionToDateTime(absolutePosition, ActualWidth, MinDateTimeUtc, MaxDateTimeUtc);
            _dateTimeDeltaHolder.KeepDateTime(dateTimeUtc.Ticks, IntervalStartDateTimeUtc, IntervalEndDateTimeUtc);
        }

        private void OnInnerAreaMouseEnter(object sender, MouseEventArgs e)
        {
            IsLeftSideHighlighting = true;
            IsRightSideHighlighting = true;
        }

        private void OnInnerAreaMouseLeave(object sender, MouseEventArgs e)
        {
            IsLeftSideHighlighting = false;
            IsRightSideHighlighting = false;
        }

        private void OnLeftSideLabelMouseEnter(object sender, MouseEventArgs e)
        {
            IsLeftSideHighlighting = true;
        }

        private void OnLeftSideLabelMouseLeave(object sender, MouseEventArgs e)
        {
            IsLeftSideHighlighting = false;
        }

        private void OnRightSideLabelMouseEnter(object sender, MouseEventArgs e)
        {
            IsRightSideHighlighting = true;
        }

        private void OnRightSideLabelMouseLeave(object sender, MouseEventArgs e)
        {
            IsRightSideHighlighting = false;
        }

        private double GetMousePositionX()
        {
            return Mouse.GetPosition(MainContainer).X;
        }

        private void CaptureMouseIntoContainer()
        {
            // Capturing the container keeps MouseMove and MouseUp arriving here even when the
            // cursor leaves the control during a drag.
            Mouse.Capture(MainContainer);
        }

        private void ReleaseMouse()
        {
            Mouse.Capture(null);
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
