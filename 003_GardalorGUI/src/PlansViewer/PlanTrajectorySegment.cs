/*
 * Holds one straight trajectory segment between two plan points as a WPF Line drawn with the
 * theme's orange brush, and lets that line be rescaled from the stored original points.
 */
using System.Windows;
using System.Windows.Shapes;

namespace Gardalor.GUI.PlansViewer
{
	internal class PlanTrajectorySegment
	{
		private Point Point1 { get; set; }
		private Point Point2 { get; set; }

		public Line Line { get; private set; }

		public PlanTrajectorySegment(Point point1, Point point2, int thickness = 5)
		{
			Point1 = point1;
			Point2 = point2;
			Line = new Line
			{
				X1 = Point1.X,
				X2 = Point2.X,
				Y1 = Point1.Y,
				Y2 = Point2.Y,
				StrokeThickness = thickness,
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Center,
				Stroke = GUISDK.Themes.StyleDictionary.OrangeBrush
			};
		}

		/// <summary>
		/// Scales from the stored points rather than the current line ends, so repeated calls don't
		/// compound; e.g. (10,20) with scalex 2 and scaley 0.5 gives (20,10).
		/// </summary>
		public void RescaleLine(double scalex, double scaley)
		{
			Line.X1 = Point1.X*scalex;
			Line.X2 = Point2.X*scalex;
			Line.Y1 = Point1.Y*scaley;
			Line.Y2 = Point2.Y*scaley;
		}
	}
}
