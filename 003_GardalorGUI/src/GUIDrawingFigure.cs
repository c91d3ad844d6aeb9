/*
 * Base for an editable figure on a WPF Panel, made of two overlaid shapes, a list of square
 * handles and extra lines owned by the subclass. Clicks on the empty panel reach the subclass
 * through OnRenderMouseDown until StopDraw ends the drawing phase. After that, clicking a handle
 * lets the subclass select it, and MouseMove drags it, clamped to the panel, reporting each move
 * through OnNodeCrdChanged and ShapeChanged. Handle positions are exchanged through Points as
 * fractions of the panel size and are rescaled when the panel resizes. A background figure gets
 * thin strokes and no mouse handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Gardalor.GUI
{
    public abstract class GUIDrawingFigure
    {
        protected const int MinPointsCountInShape = 3;
        /// <summary>
        /// Both shapes are added to the panel in the constructor and removed in DeleteAll.
        /// </summary>
        private readonly Shape _shape1;
        private readonly Shape _shape2;
        private bool _shapeReady;
        private readonly Panel _render;
        private readonly bool _isBackground;
        /// <summary>
        /// Each handle's ButtonIndex equals its position in this list; InsertButton and
        /// RemoveButton keep this true by shifting the indices of later handles.
        /// </summary>
        private readonly List<GUIRectWrapper> _buttons;
        /// <summary>
        /// The handle being dragged. Only subclasses set it, in OnRectMouseDown; mouse up, leaving
        /// the panel or clicking a handle again clears it.
        /// </summary>
        protected GUIRectWrapper _selectedButton;
        /// <summary>
        /// Normalized points received while the panel had no size yet.
        /// </summary>
        private List<Point> _tempSavedPoints;
        private readonly List<GUILineWrapper> _additionalLines;
        /// <summary>
        /// Set only when Rect_MouseDown took mouse capture, so Rect_MouseUp releases only the
        /// capture it took.
        /// </summary>
        private bool _captured = false;

        protected abstract void OnShapeMouseDown(Point point, MouseButtonEventArgs e);
        protected abstract void OnRenderMouseDown(Point point, MouseButtonEventArgs e);
        protected abstract void OnNodeCrdChanged(int index, double x, double y);
        protected abstract void OnDeletePoint(int index);
        protected abstract void OnButtonInsert(int index, Point point);
        protected abstract void OnRectMouseDown(GUIRectWrapper wr, MouseButtonEventArgs e);
        protected abstract void OnUnload();

        protected abstract Point GetIconsCrd();

        /// <summary>
        /// Background shapes get 1-unit strokes and interactive ones 3. zFirst gives a solid orange
        /// stroke; otherwise the stroke is beige and dashed, 3 on, 3 off.
        /// </summary>
        public static void InitShape(Shape shape, bool isBackground, bool isZFirst)
        {
            if (isBackground)
            {
                if (isZFirst)
                {
                    shape.Stroke = GUIColorCollection.OrangeBrush;
                    shape.StrokeThickness = 1;
                }
                else
                {
                    shape.Stroke = GUIColorCollection.BeigeBrush;
                    shape.StrokeThickness = 1;
                    var dashArray = new DoubleCollection(new double[] { 3, 3 });
                    shape.StrokeDashArray = dashArray;
                }
            }
            else
            {
                if (isZFirst)
                {
                    shape.Stroke = GUIColorCollection.OrangeBrush;
                    shape.StrokeThickness = 3;
                }
                else
                {
                    shape.Stroke = GUIColorCollection.BeigeBrush;
                    shape.StrokeThickness = 3;
                    var dashArray = new DoubleCollection(new double[] { 3, 3 });
                    shape.StrokeDashArray = dashArray;
                }
            }
        }

        public event EventHandler ShapeRemoved;
        public event EventHandler ShapeReady;
        public event EventHandler ShapeChanged;

        protected Shape Shape1 => _shape1;

        protected Shape Shape2 => _shape2;

        protected bool IsShapeReady => _shapeReady;

        protected double RenderWidth => _render.Width;

        protected double RenderHeight => _render.Height;

        protected GUIRectWrapper GetButton(int index)
        {
            return _buttons[index];
        }

        protected int ButtonsCount => _buttons.Count;

        protected void SetButtonPosition(int index, double x, double y)
        {
            _buttons[index].SetCrd(x, y);
        }

        protected virtual void OnShapeChanged()
        {
            if (ShapeChanged != null)
            {
                ShapeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handle centres divided by the panel's actual size: on a 200×100 panel, a handle at (50,
        /// 25) reads as (0.25, 0.25). The getter returns null while the panel has no size. Setting
        /// scales the fractions back up and appends one handle per point; before the panel has a
        /// size, the list is only stored.
        /// </summary>
        public List<Point> Points
        {
            get
            {

                if (_render == null) return null;
                if (_render.ActualWidth <= 0 || _render.ActualHeight <= 0) return null;
                var coefX = 1 / _render.ActualWidth;
                var coefY = 1 / _render.ActualHeight;
                var result = new List<Point>();
                foreach (var button in _buttons)
                {
                    result.Add(new Point(button.XCenter*coefX, button.YCenter*coefY));
                }
                return result;
            }
            set
            {
                if (_render == null || _render.ActualWidth <= 0 || _render.ActualHeight <= 0)
                {
                    _tempSavedPoints = value;
                }
                else
                {
                    _tempSavedPoints = null;
                    var w = _render.ActualWidth;
                    var h = _render.ActualHeight;
                    var i = 0;
                    foreach (var point in value)
                    {
                        var pt = new Point(point.X * w, point.Y*h);
                        // InsertButton puts the new handle at position i, so the points keep their
                        // order: the first call passes -1 and lands at 0.
                        InsertButton(i-1, pt);
                        i++;
                    }
                    // Loaded points form a finished figure, so the drawing phase ends before the
                    // AfterLoadPoints hook runs.
                    StopDraw();
                    AfterLoadPoints();
                }
            }
        }

        protected virtual void AfterLoadPoints()
        {
        }

        public GUIDrawingFigure(Panel render, Shape shape1, Shape shape2, bool isBackground)
        {
            _isBackground = isBackground;
            _shape1 = shape1;
            _shape2 = shape2;
            _additionalLines = new List<GUILineWrapper>();
            if (!isBackground)
            {
                _shape1.MouseDown += _shape_MouseDown;
                _shape2.MouseDown += _shape_MouseDown;
            }
            _shapeReady = false;
            render.Children.Add(_shape1);
            render.Children.Add(_shape2);

            _buttons = new List<GUIRectWrapper>();
            _render = render;
            _render.SizeChanged += _render_SizeChanged;
            if (!_isBackground)
            {
                _render.MouseLeftButtonDown += _render_MouseLeftButtonDown;
                _render.MouseLeftButtonUp += _render_MouseLeftButtonUp;
                _render.MouseLeave += _render_MouseLeave;
                _render.MouseMove += _render_MouseMove;
            }
            if (_tempSavedPoints != null)
            {
                Points = _tempSavedPoints;
            }
        }

        private void _render_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_tempSavedPoints != null)
            {
                Points = _tempSavedPoints;
                return;//если нам были переданы старые точки, но мы не знали размера окна,чтобы разместить их, то ставим их сейчас.
            }
            // A previous size of zero means the first layout, which gives no ratio to scale by.
            if (e.PreviousSize.Width <= 0 || e.PreviousSize.Height <= 0) return;
            // Handles keep their relative place: a width going from 200 to 400 gives kX = 2, which
            // moves a handle at x 50 to x 100.
            var kX = e.NewSize.Width/e.PreviousSize.Width;
            var kY = e.NewSize.Height/e.PreviousSize.Height;
            for (var i = 0; i < _buttons.Count; i++)
            {
                var wrap = _buttons[i];
                var x = wrap.XCenter*kX;
                var y = wrap.YCenter*kY;
                wrap.SetCrd(x, y);
                // Only the handle is moved here, so the subclass must move its own geometry to
                // match.
                OnNodeCrdChanged(wrap.ButtonIndex, x, y);
            }
            OnSizeChanged();
        }

        protected virtual void OnSizeChanged()
        {
        }

        private void _shape_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled) return;
            // Handled is set before the subclass runs, so this class's panel and handle handlers,
            // which return early on Handled, ignore the same click.
            e.Handled = true;
            var x = Mouse.GetPosition(_render).X;
            var y = Mouse.GetPosition(_render).Y;
            OnShapeMouseDown(new Point(x, y), e);
        }

        private void _render_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
         
            if (e.Handled) return;
            var x = Mouse.GetPosition(_render).X;
            var y = Mouse.GetPosition(_render).Y;
            OnRenderMouseDown(new Point(x, y), e);
        }

        private void _render_MouseMove(object sender, MouseEventArgs e)
        {
            // Nothing is dragged until a subclass has selected a handle.
            if (_selectedButton == null) return;

            var x = Mouse.GetPosition(_render).X;
            var y = Mouse.GetPosition(_render).Y;
           
            // Clamped to the panel: with a width of 300, x = -5 becomes 0 and x = 320 becomes 300.
            if (x < 0) x = 0;
            if (y < 0) y = 0;
            if (x > _render.ActualWidth) x = _render.ActualWidth;
            if (y > _render.ActualHeight) y = _render.ActualHeight;

            var index = _selectedButton.ButtonIndex;
            _selectedButton.SetCrd(x, y);
          
            OnNodeCrdChanged(index, x, y);
            OnShapeChanged();
        }

        private void _render_MouseLeave(object sender, MouseEventArgs e)
        {
            _selectedButton = null;
        }

        private void _render_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _selectedButton = null;
        }

        /// <summary>
        /// The new handle goes to position index + 1, so -1 inserts at the front. Later handles are
        /// renumbered first: with handles 0, 1, 2, InsertButton(0, p) renumbers them to 0, 2, 3 and
        /// the new one becomes 1. OnButtonInsert receives the original index, not the new position.
        /// </summary>
        protected void InsertButton(int index, Point point)
        {
            for (var i = index + 1; i < _buttons.Count; i++)
            {
                _buttons[i].ButtonIndex++;
            }
            GUIRectWrapper wr;
            // Background handles are built with both flags off and get no mouse handlers.
            if (_isBackground)
            {
                wr = new GUIRectWrapper(_shape1, index + 1, point.X, point.Y, false, false);
            }
            else
            {
                wr = new GUIRectWrapper(_shape1, index + 1, point.X, point.Y);
                wr.Rect.MouseDown += Rect_MouseDown;
                wr.Rect.MouseUp += Rect_MouseUp;
                wr.Rect.MouseEnter += RectOnMouseEnter;
                wr.Rect.MouseLeave += RectOnMouseLeave;
            }
            _buttons.Insert(index + 1, wr);
            _render.Children.Add(wr.Rect);

            OnButtonInsert(index, point);
            OnShapeChanged();
        }

        private void RectOnMouseLeave(object sender, MouseEventArgs mouseEventArgs)
        {
            ((Rectangle)sender).Fill = GUIColorCollection.WhiteBrush;
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        private void RectOnMouseEnter(object sender, MouseEventArgs mouseEventArgs)
        {
            ((Rectangle)sender).Fill = GUIColorCollection.OrangeBrush;
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void DeleteAll()
        {
            // Handles are removed from last to first, so the subclass sees OnDeletePoint from the
            // highest index down to 0.
            for (var i = _buttons.Count-1; i >= 0; i--)
            {
                var wr = _buttons[i];
                wr.Rect.MouseDown -= Rect_MouseDown;
                wr.Rect.MouseUp -= Rect_MouseUp;
                _render.Children.Remove(wr.Rect);
                OnDeletePoint(_buttons[i].ButtonIndex);
            }
            _buttons.Clear();
            _shape1.MouseDown -= _shape_MouseDown;
            _shape2.MouseDown -= _shape_MouseDown;

            _render.MouseMove -= _render_MouseMove;
            _render.MouseLeftButtonDown -= _render_MouseLeftButtonDown;
            _render.SizeChanged -= _render_SizeChanged;
            _render.MouseLeftButtonUp -= _render_MouseLeftButtonUp;
            _render.MouseLeave -= _render_MouseLeave;
            _render.Children.Remove(_shape1);
            _render.Children.Remove(_shape2);
            // ShapeRemoved is raised after the handles and shapes are off the panel and the
            // handlers are detached.
            if (ShapeRemoved != null)
            {
                ShapeRemoved(this, EventArgs.Empty);
            }
        }

        protected void RemoveButton(GUIRectWrapper wr)
        {
            // A figure never drops below MinPointsCountInShape handles: with 4 handles one can be
            // removed, and with 3 the call does nothing.
            if (_buttons.Count <= MinPointsCountInShape)
            {
                return;
            }
            // Called before the removal, so the subclass still sees the old index.
            OnDeletePoint(wr.ButtonIndex);
            _buttons.Remove(wr);

            wr.Rect.MouseDown -= Rect_MouseDown;
            wr.Rect.MouseUp -= Rect_MouseUp;
            _render.Children.Remove(wr.Rect);
            // After Remove, the slot at the removed index holds the next handle, so decrementing
            // from there restores index = position. Removing 1 from 0, 1, 2, 3 leaves 0, 2, 3,
            // renumbered to 0, 1, 2.
            for (var i = wr.ButtonIndex; i < _buttons.Count; i++)
            {
                _buttons[i].ButtonIndex--;
            }
            OnShapeChanged();
        }

        private void Rect_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled) return;
            e.Handled = true;

            // A click while a handle is selected only ends that selection.
            if (_selectedButton != null)
            {
                _selectedButton = null;
                return;
            }

            var rect = (Rectangle) sender;
            // Capture routes later mouse input to this handle even after the pointer leaves it.
            Mouse.Capture(rect);
            _captured = true;
            rect.Fill = GUIColorCollection.OrangeBrush;
            Mouse.OverrideCursor = Cursors.Hand;
            // Tag must hold the handle's wrapper, or the cast throws; the subclass then decides
            // whether the handle becomes _selectedButton.
            var wr = (GUIRectWrapper) rect.Tag;
            OnRectMouseDown(wr, e);
            
        }

        private void Rect_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var rect = (Rectangle) sender;
            if (_captured)
            {
                Mouse.Capture(null);
                _captured = false;
               
            }
            rect.Fill = GUIColorCollection.WhiteBrush;
            Mouse.OverrideCursor = Cursors.Arrow;
            _selectedButton = null;
        }

        protected void StopDraw()
        {
            // Only the first call raises ShapeReady, marks the figure ready and detaches the panel
            // click handler, so later clicks on the empty panel add no points.
            if (!_shapeReady)
            {
                if (ShapeReady != null)
                {
                    ShapeReady(this, EventArgs.Empty);
                }

                _shapeReady = true;
                _render.MouseLeftButtonDown -= _render_MouseLeftButtonDown;
                OnStopDraw();
            }
        }

        protected virtual void OnStopDraw()
        {

        }

        public void Unload()
        {
            // Subclass cleanup runs before the handles and shapes are removed.
            OnUnload();
            DeleteAll();
        }

        /// <summary>
        /// Wraps a subclass line, tagged with index, in a GUILineWrapper bound to the panel. On
        /// interactive figures, clicks on the wrapper go to TempLine_MouseDown, and so do clicks on
        /// its Owner line when isLineVisible is set.
        /// </summary>
        protected void AddTempLine(Line newLine, bool firstVisible, bool secondVisible, int index, bool isLineVisible, bool zFirst)
        {
            var ln = new GUILineWrapper(_render, newLine, firstVisible, secondVisible,
                index, isLineVisible, _isBackground, zFirst);
            if (!_isBackground)
            {
                if (isLineVisible)
                {
                    ln.Owner.MouseDown += Owner_MouseDown;
                }
                ln.MouseDown += TempLine_MouseDown;
            }
            _additionalLines.Add(ln);
        }

        private void Owner_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The wrapper, not the raw Line, is passed as sender so the subclass can read its
            // Index; the Line's Tag must be that wrapper.
            var ln = (GUILineWrapper) ((Line) sender).Tag;
            TempLine_MouseDown(ln, e);
        }

        protected virtual void TempLine_MouseDown(object sender, EventArgs e)
        {
        }

        protected void DeleteAllTempLines()
        {
            foreach (var line in _additionalLines)
            {
                line.RemoveFromRender();
                line.MouseDown -= TempLine_MouseDown;
                // Detaching Owner_MouseDown from lines that never had it does nothing, since
                // removing a delegate that was never added has no effect.
                line.Owner.MouseDown -= Owner_MouseDown;
            }
            _additionalLines.Clear();
        }
    }
}
