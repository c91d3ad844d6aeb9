using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Point = System.Windows.Point;

namespace Gardalor.GUI {
	/// <summary>
	/// Upright rectangle with a handle at each corner and one in the middle: a dragged corner
	/// keeps the sides upright, the middle handle moves the whole rectangle.
	/// </summary>
	public class DrawingRectangle : DrawingFigure {
		private const int CornersCount = 4;
		private const int CenterIndex = 4;

		private readonly Polygon _polygon1;
		private readonly Polygon _polygon2;

		public DrawingRectangle( Panel render, bool isBackground ) : base( render, new Polygon(), new Polygon(), isBackground ) {
			_polygon1 = (Polygon)Shape1;
			_polygon2 = (Polygon)Shape2;
			InitShape( _polygon1, isBackground, true );
			InitShape( _polygon2, isBackground, false );
			_polygon1.HorizontalAlignment = HorizontalAlignment.Left;
			_polygon2.HorizontalAlignment = HorizontalAlignment.Left;
		}

		/// <summary>
		/// Sets the rectangle in fractions of the panel size.
		/// </summary>
		public void SetInicRect( RectangleF rect ) {
			Points = new[] {
				new Point( rect.Left, rect.Top ),
				new Point( rect.Right, rect.Top ),
				new Point( rect.Right, rect.Bottom ),
				new Point( rect.Left, rect.Bottom ),
				new Point( rect.Left + rect.Width / 2, rect.Top + rect.Height / 2 )
			}.ToList();
		}

		/// <summary>
		/// The rectangle in panel pixels.
		/// </summary>
		public RectangleF GetRect() {
			if ( _polygon1.Points.Count < CornersCount )
				return RectangleF.Empty;
			double left = _polygon1.Points.Min( p => p.X );
			double top = _polygon1.Points.Min( p => p.Y );
			double right = _polygon1.Points.Max( p => p.X );
			double bottom = _polygon1.Points.Max( p => p.Y );
			return new RectangleF( (float)left, (float)top, (float)( right - left ), (float)( bottom - top ) );
		}

		private void SetCorner( int index, double x, double y ) {
			_polygon1.Points[index] = new Point( x, y );
			_polygon2.Points[index] = new Point( x, y );
			SetButtonPosition( index, x, y );
		}

		private Point GetCenter() {
			return new Point( _polygon1.Points.Average( p => p.X ), _polygon1.Points.Average( p => p.Y ) );
		}

		protected override void OnNodeCrdChanged( int index, double x, double y ) {
			if ( _polygon1.Points.Count < CornersCount )
				return;
			if ( index == CenterIndex ) {
				Point center = GetCenter();
				double dx = x - center.X;
				double dy = y - center.Y;
				for ( int i = 0; i < CornersCount; i++ ) {
					Point p = _polygon1.Points[i];
					SetCorner( i, p.X + dx, p.Y + dy );
				}
				return;
			}
			SetCorner( index, x, y );
			// Corners 0 and 1, 2 and 3 share a top or bottom side; 0 and 3, 1 and 2 a left or right side.
			int sameY = index ^ 1;
			int sameX = CornersCount - 1 - index;
			SetCorner( sameY, _polygon1.Points[sameY].X, y );
			SetCorner( sameX, x, _polygon1.Points[sameX].Y );
			if ( ButtonsCount > CenterIndex ) {
				Point center = GetCenter();
				SetButtonPosition( CenterIndex, center.X, center.Y );
			}
		}

		protected override void OnButtonInsert( int index, Point point ) {
			if ( index + 1 < CornersCount ) {
				_polygon1.Points.Insert( index + 1, point );
				_polygon2.Points.Insert( index + 1, point );
			}
		}

		protected override void OnDeletePoint( int index ) {
			if ( index < _polygon1.Points.Count ) {
				_polygon1.Points.RemoveAt( index );
				_polygon2.Points.RemoveAt( index );
			}
		}

		protected override void OnRectMouseDown( RectWrapper wr, MouseButtonEventArgs e ) {
			if ( IsShapeReady )
				SelectedButton = wr;
		}

		protected override void OnRenderMouseDown( Point point, MouseButtonEventArgs e ) {
		}

		protected override void OnShapeMouseDown( Point point, MouseButtonEventArgs e ) {
		}

		protected override Point GetIconsCrd() {
			return new Point();
		}

		protected override void OnUnload() {
			DeleteAllTempLines();
		}
	}
}
