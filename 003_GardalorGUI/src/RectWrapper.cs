/*
 * A square handle on a canvas, centred on a given point and linked back to the shape it belongs
 * to. SetCrd positions it by its centre. The rectangle's Tag points back to the wrapper, so mouse
 * handlers can recover the wrapper from the element they hit.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GUISDK.Themes;

namespace Gardalor.GUI
{
    public class RectWrapper
    {
        #region properties

        public readonly Shape Owner;
        public Rectangle Rect { get; private set; }
        public int ButtonIndex { get; set; }
        public double X;
        /// <summary>
        /// Undoes the half-size offset applied by SetCrd, giving back the point the handle is
        /// centred on.
        /// </summary>
        public double XCenter { get { return X + Rect.Width / 2d; } }
        public double Y;
        public double YCenter { get { return Y + Rect.Height / 2d; } }

        #endregion properties

        public RectWrapper(Shape owner, int buttonIndex, double x, double y)
            : this(owner, buttonIndex, x, y, true, false)
        {
        }
        public RectWrapper(Shape owner, int buttonIndex, double x, double y, bool visible, bool isEx)
        {
            Rect = new Rectangle {Tag = this};

            if (visible)
            {
                Rect.Width = 15;
                Rect.Height = 15;
                Rect.Stroke = StyleDictionary.OrangeBrush;
                // A corner radius of 20 on a 15-pixel square turns the handle into a circle.
                if (isEx)
                {
                    Rect.RadiusX = 20;
                    Rect.RadiusY = 20;
                    Rect.Fill = StyleDictionary.LightGrayBrush;
                }
                else
                {
                    Rect.Fill = new SolidColorBrush(Colors.White);
                }
            }
            else
            {
                // Invisible handles have zero size, so X and Y equal the given point.
                Rect.Width = 0;
                Rect.Height = 0;
                Rect.Stroke = StyleDictionary.OrangeBrush;
            }

            Owner = owner;
            ButtonIndex = buttonIndex;
            SetCrd(x, y);             
        }

        public void SetCrd(double x, double y)
        {
            // Shifting by half the size centres the handle on (x, y): a 15-pixel handle at x = 100
            // gets X = 92.5.
            this.X = x - Rect.Width / 2;
            this.Y = y - Rect.Height / 2;

            Rect.SetValue(Canvas.LeftProperty, this.X);
            Rect.SetValue(Canvas.TopProperty, this.Y);
        }
    }
}
