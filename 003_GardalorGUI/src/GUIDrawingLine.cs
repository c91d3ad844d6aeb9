/*
 * Draws a two-point segment as a solid orange line overlaid by a dashed beige one, with direction
 * arrows beside its midpoint. The first two clicks on the panel set the start and the end, after
 * which the base ends drawing and handles can be dragged. Every geometry change, resize or
 * direction change rebuilds all arrow lines through SetDirection. The first arrow shows for Right
 * or LeftRight and the second for Left or LeftRight. Clicking either arrow toggles its half of the
 * MovingDirection and fires DirectionChange.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Gardalor.Archiving.InteractiveSearch;

namespace Gardalor.GUI
{
    public class GUIDrawingLine : GUIDrawingFigure
    {
        readonly Line _line1;
        readonly Line _line2;
        MovingDirection _settings;
        private bool _needProcessDirectionInternal;

        public bool IsNeedProcessDirectionInternal { get => _needProcessDirectionInternal; set => _needProcessDirectionInternal = value; }

        /// <summary>
        /// Fired after every SetDirection call, so it also fires on drags and resizes that leave
        /// the direction unchanged.
        /// </summary>
        public Action DirectionChange;

        /// <summary>
        /// Tags every line of an arrow, so TempLine_MouseDown can tell which arrow was clicked.
        /// </summary>
        private const int FirstLineIndex = 1;
        private const int SecondLineIndex = 2;

        public GUIDrawingLine(Panel render, MovingDirection settings, bool isBackground) 
            : base(render, new Line(), new Line(), isBackground)
        {
            _line1 = (Line)Shape1;
            _line2 = (Line)Shape2;
            _settings = settings;
         
            // Both lines always hold the same endpoints and differ only in stroke.
            InitShape(_line1, isBackground, true);
            InitShape(_line2, isBackground, false);

            _line1.HorizontalAlignment = HorizontalAlignment.Left;
            _line2.HorizontalAlignment = HorizontalAlignment.Left;
            // Arrows are built before any point exists; DrawArr then leaves their lines at zero
            // coordinates.
            SetDirection(_settings);
        }

        protected override Point GetIconsCrd()
        {
            return new Point();
        }

        protected override void OnButtonInsert(int index, Point point)
        {
           
            // The base inserts before calling this, so ButtonsCount already counts the new handle
            // and the third one trips the check.
            if (ButtonsCount >= MinPointsCountInShape)//мы никогда не создадим много точек, так что бросаем исключение
                throw new Exception();
            // Turns the base's insert-after index into the new position: -1 becomes 0, which sets
            // the start point, and anything else sets the end point.
            index++;
            if (index == 0)
            {
                _line1.X1 = point.X;
                _line1.Y1 = point.Y;
                _line2.X1 = point.X;
                _line2.Y1 = point.Y;
            }
            else
            {
                _line1.X2 = point.X;
                _line1.Y2 = point.Y;
                _line2.X2 = point.X;
                _line2.Y2 = point.Y;
            }
        }

        /// <summary>
        /// Index 0 resets the start to the origin, and either way the end collapses onto the start.
        /// DeleteAll calls this for 1 and then 0, which leaves both lines at the origin.
        /// </summary>
        protected override void OnDeletePoint(int index)
        {
            if (index == 0)
            {
                _line1.X1 = 0;
                _line1.Y1 = 0;
                _line2.X1 = 0;
                _line2.Y1 = 0;
            }
            _line1.X2 = _line1.X1;
            _line1.Y2 = _line1.Y1;
            _line2.X2 = _line2.X1;
            _line2.Y2 = _line2.Y1;
        }

        protected override void OnNodeCrdChanged(int index, double x, double y)
        {
            if (index == 0)
            {
                _line1.X1 = x;
                _line1.Y1 = y;
                _line2.X1 = x;
                _line2.Y1 = y;
            }
            else
            {
                _line1.X2 = x;
                _line1.Y2 = y;
                _line2.X2 = x;
                _line2.Y2 = y;
            }
        }

        protected override void OnRectMouseDown(GUIRectWrapper wr, MouseButtonEventArgs e)
        {
           
            // Handles become draggable only once both points exist.
            if (IsShapeReady)
            {
                _selectedButton = wr;
            }
        }

        protected override void OnRenderMouseDown(Point point, MouseButtonEventArgs e)
        {
            if (IsShapeReady)
                return;
            e.Handled = true;
            // Appends at the end while fewer than two handles exist. The first click's
            // InsertButton(-1) puts the start at 0, the second click's InsertButton(0) puts the
            // end at 1, and a count of 2 ends drawing.
            if (ButtonsCount < MinPointsCountInShape - 1)
            {
                InsertButton(ButtonsCount - 1, point);
                if (ButtonsCount == MinPointsCountInShape - 1)
                    StopDraw();
            }
        }

        protected override void OnShapeMouseDown(Point point, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Arrows depend on the segment's midpoint and slope, so every change rebuilds them.
        /// </summary>
        protected override void OnShapeChanged()
        {
            base.OnShapeChanged();
            SetDirection(_settings);
        }

        /// <summary>
        /// The base's resize path moves handles without calling OnShapeChanged, so the arrows are
        /// rebuilt here.
        /// </summary>
        protected override void OnSizeChanged()
        {
            SetDirection(_settings);
        }

        private void DirectionChanged()
        {
            // The field is read once, so the null check and the call use the same delegate.
            var callback = DirectionChange;
            callback?.Invoke();
        }

        private void AddArr(bool dir1, int index, bool isVisible)
        {
            var line1 = new Line();
            var line2 = new Line();
            var line3 = new Line();
            var temp1 = new Line();
            var temp2 = new Line();
            var temp3 = new Line();

            var mainLine = (Line)Shape1;
            GUIDrawArrowHelper.DrawArr(dir1, mainLine.X1, mainLine.Y1, mainLine.X2, mainLine.Y2,
                line1, line2, line3);
            GUIDrawArrowHelper.DrawArr(dir1, mainLine.X1, mainLine.Y1, mainLine.X2, mainLine.Y2,
                temp1, temp2, temp3);

            AddTempLine(line1, false, true, index, isVisible, true);
            AddTempLine(line2, false, false, index, isVisible, true);
            AddTempLine(line3, false, false, index, isVisible, true);

            AddTempLine(temp1, false, true, index, isVisible, false);
            AddTempLine(temp2, false, false, index, isVisible, false);
            AddTempLine(temp3, false, false, index, isVisible, false);
        }

        public void SetDirection(MovingDirection dir)
        {
            _settings = dir;
            // All temp lines are removed before both arrows are added again, so repeated calls
            // don't pile up lines; a hidden arrow is still created.
            DeleteAllTempLines();
            AddArr(true, FirstLineIndex, dir == MovingDirection.Right || dir == MovingDirection.LeftRight);
            AddArr(false, SecondLineIndex, dir == MovingDirection.Left || dir == MovingDirection.LeftRight);

            DirectionChanged();
        }

        protected override void OnUnload()
        {
            DeleteAllTempLines();
        }

        protected override void TempLine_MouseDown(object sender, EventArgs e)
        {
          
            // Arrow 1 toggles the Right part: None↔Right and Left↔LeftRight. Any other index
            // toggles the Left part: None↔Left and Right↔LeftRight.
            if (((GUILineWrapper)sender).Index == FirstLineIndex)
            {
                switch (_settings)
                {
                    case MovingDirection.None:
                        _settings = MovingDirection.Right;
                        break;
                    case MovingDirection.Right:
                        _settings = MovingDirection.None;
                        break;
                    case MovingDirection.Left:
                        _settings = MovingDirection.LeftRight;
                        break;
                    case MovingDirection.LeftRight:
                        _settings = MovingDirection.Left;
                        break;
                }
            }else
                switch (_settings)
                {
                    case MovingDirection.None:
                        _settings = MovingDirection.Left;
                        break;
                    case MovingDirection.Right:
                        _settings = MovingDirection.LeftRight;
                        break;
                    case MovingDirection.Left:
                        _settings = MovingDirection.None;
                        break;
                    case MovingDirection.LeftRight:
                        _settings = MovingDirection.Right;
                        break;
                }
            SetDirection(_settings);
        }

        public MovingDirection GetDirection()
        {
            return _settings;
        }
    }
}
