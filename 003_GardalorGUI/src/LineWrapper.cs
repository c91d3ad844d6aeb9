/*
 * Puts a WPF Line on a panel together with optional drag handles at its ends and an optional text
 * label near its second end. The wrapper and the line point to each other through Owner and Tag.
 * Clicks on visible handles are raised as this wrapper's MouseDown event, and RemoveFromRender
 * takes every added element off the panel again. Line endpoints must be set before construction,
 * because handle positions are read from them once. After the line moves, ReSolveCrd or ReScaleCrd
 * puts the handles back on the endpoints.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Drawing;
using GUISDK.Themes;

namespace Gardalor.GUI
{
    public class LineWrapper
    {
        #region properties

        public readonly Line Owner;
        private readonly RectWrapper _first;
        private readonly RectWrapper _second;
        private readonly Panel _render;
        public readonly int Index;
        private readonly TextBox _title;

        /// <summary>
        /// Raised with this wrapper as the sender, not the handle, when a visible handle is
        /// pressed.
        /// </summary>
        public event System.EventHandler MouseDown;

        #endregion properties

        public LineWrapper(Panel render, Line owner, bool needButton1, bool needButton2, int index, 
            bool isLineVisible, bool isBackground, bool zFirst, string st, string ttipText)
        {

            _render = render;
            Owner = owner;
            Owner.Tag = this;
            Index = index;

            _render.Children.Add(Owner);
            if (isLineVisible)
            {
                DrawingFigure.InitShape(owner, isBackground, zFirst);
            }
            else
            {
                // A hidden line stays on the panel but is drawn with zero stroke thickness.
                owner.StrokeThickness = 0;
            }

            // Background lines get no handles, so they cannot be dragged and never raise
            // MouseDown.
            if (isBackground == false)
            {
                // Handles use button index -1 and the rounded style. An invisible handle has zero
                // size and gets no mouse handler.
                _first = new RectWrapper(owner, -1, owner.X1, owner.Y1, needButton1, true);
                _render.Children.Add(_first.Rect);
                _second = new RectWrapper(owner, -1, owner.X2, owner.Y2, needButton2, true);
                _render.Children.Add(_second.Rect);
                if (needButton1) _first.Rect.MouseDown += OwnerMouseDown;
                if (needButton2) _second.Rect.MouseDown += OwnerMouseDown;
            }
            if (string.IsNullOrEmpty(st) == false)
            {
                _title = new TextBox();
                // The label ignores hit testing, so clicks pass through to the line and handles
                // underneath it.
                _title.IsHitTestVisible = false;
                _title.Foreground = StyleDictionary.OrangeBrush;
                // A fully transparent background keeps the line visible behind the label.
                _title.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
                _title.BorderThickness = new System.Windows.Thickness(0);
                _title.FontSize = 13;
                _title.Text = st;
                PointF ttipPt = GetTitleCoord(owner, _title);
                _title.Margin = new System.Windows.Thickness(ttipPt.X, ttipPt.Y, 0, 0);
                _render.Children.Add(_title);
            }
        }

        static PointF GetTitleCoord(Line owner, TextBox tb)
        {
            PointF pt = new PointF();

            // MeasureText takes a font size in points, while WPF FontSize is in 1/96-inch units,
            // hence the 3/4 factor: 13 becomes 9.75 points.
            SizeF sz;
            using (System.Drawing.Font measureFont = new System.Drawing.Font(
                                                               System.Drawing.FontFamily.GenericSansSerif,
                                                               (float)(tb.FontSize * 3d / 4d)))
                sz = System.Windows.Forms.TextRenderer.MeasureText(tb.Text, measureFont);
            // A line running to the right gets its label 5 pixels past the second end. Otherwise
            // the label ends at X2, so it lies beyond the line's end, clamped at the left edge.
            if (owner.X2 > owner.X1)
            {
                pt.X = (float)(owner.X2 + 5);
            }
            else
            {
                pt.X = System.Math.Max((float)owner.X2 - sz.Width, 0f);
            }
            // The label sits 10 pixels above the second end, clamped at the top edge.
            pt.Y = System.Math.Max((float)owner.Y2 - 10, 0);

            // A NaN endpoint would produce a NaN margin, so X falls back to 0.
            if (float.IsNaN(pt.X))
                pt.X = 0f;
            return pt;
        }

        void OwnerMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (MouseDown != null)
            {
                MouseDown(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Убрать линию и полоски вытягивания линии с render
        /// </summary>
        public void RemoveFromRender()
        {
            if (_first != null)
            {
                if (_render.Children.Contains(_first.Rect))
                    _render.Children.Remove(_first.Rect);
            }
            if (_second != null)
            {
                if (_render.Children.Contains(_second.Rect))
                    _render.Children.Remove(_second.Rect);
            }
            // Detaching the handle handlers means a removed wrapper no longer raises MouseDown.
            if(_first != null) _first.Rect.MouseDown -= this.OwnerMouseDown;
            if(_second != null) _second.Rect.MouseDown -= this.OwnerMouseDown;

            if (_title != null)
            {
                if (_render.Children.Contains(_title))
                    _render.Children.Remove(_title);
            }

            _render.Children.Remove(Owner);
        }

        public void ReScaleCrd(double xScale, double yScale)
        {
            // Moves each handle back onto the line's current endpoints.
            if (_first != null) 
                _first.SetCrd(Owner.X1, Owner.Y1);
            if (_second != null)
                _second.SetCrd(Owner.X2, Owner.Y2);
        }
        public void ReSolveCrd()
        {
            if (_first != null)
                _first.SetCrd(Owner.X1, Owner.Y1);
            if (_second != null)
                _second.SetCrd(Owner.X2, Owner.Y2);
        }
    }
}
