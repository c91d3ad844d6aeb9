/*
 * Computes the coordinates of a direction arrow drawn beside a segment and copies them into WPF
 * Line objects. GetArrowCrd places a 30-unit shaft at the segment's midpoint, perpendicular to the
 * segment, on the side chosen by dir1. GetArrowCrdInternal then adds two barbs at the shaft's far
 * end, using the angle from GetGrad. DrawArr is the entry point that fills three Lines. If the
 * endpoints are closer than 0.1, the points stay unchanged and DrawArr leaves the lines untouched.
 */
using System;
using System.Windows;
using System.Windows.Shapes;

namespace Gardalor.GUI
{
    public class GUIDrawArrowHelper
    {
        /// <summary>
        /// Half the opening of the arrowhead: each barb is turned 22.5 degrees off the shaft.
        /// </summary>
        private const double yg = Math.PI/8;//0.39269908169872414;
        private const double M_PI_2 = (Math.PI/2);
        private const double M_2_PI = 2*Math.PI;
        private const int ArrLenght = 30;

        /// <summary>
        /// Returns the direction of (w, h) as an angle in [0, 2π) and its length through lenght.
        /// Acos alone only covers [0, π], so a negative h is mirrored: (0, -1) gives acos 0 = π/2,
        /// then 2π - π/2 = 3π/2. A near-zero vector returns 0.
        /// </summary>
        private static double GetGrad(double w, double h, out double lenght)
        {
            double gr;
            lenght = Math.Sqrt(w*w + h*h);
            if (Math.Abs(lenght)<0.01)
            {
                return 0;
            }

            var cosAlph = w/lenght;
        
            if (h >= 0)
                gr = Math.Acos(cosAlph);  
            else
                gr = M_2_PI - Math.Acos(cosAlph);
            return gr;
        }
    
        /// <summary>
        /// The arrowhead's tip is (x2, y2) and its tail is (x1, y1); note the x1, x2, y1, y2 order.
        /// Each barb starts at the tip and runs half the shaft length back toward the tail, turned
        /// by ±yg, so a 30-unit shaft gets 15-unit barbs.
        /// </summary>
        private static void GetArrowCrdInternal(double x1, double x2, double y1, double y2, 
            ref Point branch1P1, ref Point branch1P2, ref Point branch2P1, ref Point branch2P2)
        {
            var dx = x1-x2;
            var dy = y1-y2;
            double len;
            var gr = GetGrad(dx, dy, out len);
            if (Math.Abs(len) < 0.01)
            {
                return;
            }

            len /= 2;
            var grad = gr-yg; 
            double xe = (int)Math.Round(x2+len*Math.Cos(grad));
            double ye = (int)Math.Round(y2+len*Math.Sin(grad));
            branch1P1.X = x2;
            branch1P1.Y = y2;
            branch1P2.X = xe;
            branch1P2.Y = ye;

            grad = gr+yg; 
            xe = x2+len*Math.Cos(grad);
            ye = y2+len*Math.Sin(grad);
            branch2P1.X = x2;
            branch2P1.Y = y2;
            branch2P2.X = xe;
            branch2P2.Y = ye;
        }

   
        /// <summary>
        /// Example: Curr (100, 0), Down (0, 0), dir1 true gives midpoint (50, 0), unit normal (0,
        /// 1) and a shaft to (50, 30). The barbs end near (44, 16) and (55.7, 16.1).
        /// </summary>
        public static void GetArrowCrd(bool dir1, double _xCurr, double _yCurr, double _xDown,
            double _yDown, ref Point main1, ref Point main2, ref Point branch1P1,
            ref Point branch1P2, ref Point branch2P1, ref Point branch2P2)
        {
         
           
            var d1 = (_xCurr - _xDown)*(_xCurr - _xDown) + (_yCurr - _yDown)*(_yCurr - _yDown);
            // D1 is still squared here, so the cutoff is a distance of 0.1.
            if (Math.Abs(d1) < 0.01)
            {
                return;
            }else d1 = Math.Sqrt(d1);

            var xs = (_xCurr + _xDown)/2;
            var ys = (_yCurr + _yDown)/2;

            // (dx1, dy1) is the Curr-Down vector turned by 90 degrees and divided by its length,
            // which makes it a unit normal.
            var dx1 = -(_yCurr - _yDown)/d1;
            var dy1 = (_xCurr - _xDown)/d1;

            var dx2 = ArrLenght * dx1;
            var dy2 = ArrLenght * dy1;

            double xf, yf;
            if (dir1 == false)
            {
                xf = xs - dx2;
                yf = ys - dy2;
            }
            else
            {
                xf = xs + dx2;
                yf = ys + dy2;
            }
            main1.X = xs;
            main1.Y = ys;
            main2.X = xf;
            main2.Y = yf;
            GetArrowCrdInternal(xs, xf, ys, yf, ref branch1P1, ref branch1P2, ref branch2P1, ref branch2P2);
        }

        public static void DrawArr(bool dir1, double xCurr, double yCurr, double xDown, double yDown, 
            Line main, Line branch1, Line branch2)
        {
            var point1 = new Point();
            var point2 = new Point();
            var branch1P1 = new Point();
            var branch1P2 = new Point();
            var branch2P1 = new Point();
            var branch2P2 = new Point();
            GetArrowCrd(dir1, xCurr, yCurr, xDown, yDown, ref point1, ref point2, 
                ref branch1P1, ref branch1P2, ref branch2P1, ref branch2P2);
          
            // A computed shaft is always 30 units long, so both ends at the origin only happen
            // when GetArrowCrd returned early.
            if 
                (Math.Abs(point1.X) < 0.01 &&
                Math.Abs(point1.Y) < 0.01 &&
                Math.Abs(point2.X) < 0.01 &&
                Math.Abs(point2.Y) < 0.01)
                {
                    return;
                }
            
            main.X1 = point1.X;
            main.Y1 = point1.Y;
            main.X2 = point2.X;
            main.Y2 = point2.Y;

            branch1.X1 = branch1P1.X;
            branch1.Y1 = branch1P1.Y;
            branch1.X2 = branch1P2.X;
            branch1.Y2 = branch1P2.Y;

            branch2.X1 = branch2P1.X;
            branch2.Y1 = branch2P1.Y;
            branch2.X2 = branch2P2.X;
            branch2.Y2 = branch2P2.Y;
        }
    }
}
