/*
 * Makes a clickable round handle rectangle tied to an owner shape and centred on a given point. X
 * and Y hold the rectangle's top-left corner, and XCenter and YCenter give the centre back. For
 * example, a visible 15-by-15 handle placed with SetCrd(100, 50) gets X = 92.5 and Y = 42.5, while
 * its XCenter is 100. An invisible handle has zero size, so X and Y equal the given point.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Gardalor.GUI
{
    public class GUIRectWrapper
    {
        private readonly Rectangle _rect;
        private int _buttonIndex;

        public readonly Shape Owner;
        public double X;
        public double Y;

        public Rectangle Rect
        {
            get { return _rect; }
        }

        public int ButtonIndex
        {
            get { return _buttonIndex; }
            set { _buttonIndex = value; }
        }

        public double XCenter
        {
            get { return X + _rect.Width / 2.0; }
        }

        public double YCenter
        {
            get { return Y + _rect.Height / 2.0; }
        }

        public GUIRectWrapper(Shape owner, int buttonIndex, double x, double y)
            : this(owner, buttonIndex, x, y, true, false)
        {
        }

        public GUIRectWrapper(Shape owner, int buttonIndex, double x, double y, bool visible, bool isEx)
        {
            _rect = new Rectangle
                        {
                            Tag = this,
                            Cursor = Cursors.Hand
                        };

            if (visible)
            {
                _rect.Width = 15;
                _rect.Height = 15;
                // A corner radius larger than half the 15-unit side rounds the rectangle into a
                // circle.
                _rect.RadiusX = 20;
                _rect.RadiusY = 20;
                _rect.StrokeThickness = 3;

                // isEx selects gray fill with orange stroke; otherwise fill and stroke are both
                // white.
                if (isEx)
                {
                    _rect.Fill = GUIColorCollection.GrayBrush;
                    _rect.Stroke = GUIColorCollection.OrangeBrush;
                }
                else
                {
                    _rect.Fill = GUIColorCollection.WhiteBrush;
                    _rect.Stroke = GUIColorCollection.WhiteBrush;
                }
            }
            else
            {
                _rect.Width = 0;
                _rect.Height = 0;
                _rect.Stroke = GUIColorCollection.OrangeBrush;
            }

            Owner = owner;
            _buttonIndex = buttonIndex;

            // Must follow the size assignment, because SetCrd subtracts half the width and height.
            SetCrd(x, y);
        }

        public void SetCrd(double x, double y)
        {
            X = x - _rect.Width / 2;
            Y = y - _rect.Height / 2;

            // These attached properties position the rectangle only when its parent panel is a
            // Canvas.
            _rect.SetValue(Canvas.LeftProperty, X);
            _rect.SetValue(Canvas.TopProperty, Y);
        }
    } 
}
