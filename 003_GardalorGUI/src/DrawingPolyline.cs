/*
 * Lets the user draw a closed polygon: clicks on the empty panel append corners, and clicking an
 * earlier corner closes the outline from that corner on. Both Polylines mirror the handles one to
 * one while drawing, and once ready they carry an extra final point repeating the first, which the
 * insert, delete and move hooks keep in step. A ready outline gains a corner where it is clicked,
 * on the nearest edge, and loses one on a right-click while more than three remain.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Gardalor.GUI {
	public class DrawingPolyline : DrawingFigure {
		private readonly Polyline _polyline1;
		private readonly Polyline _polyline2;

		public DrawingPolyline( Panel render, bool isBackground ) : base( render, new Polyline(), new Polyline(), isBackground ) {
			_polyline1 = (Polyline)Shape1;
			_polyline2 = (Polyline)Shape2;
			InitShape( _polyline1, isBackground, true );
			InitShape( _polyline2, isBackground, false );
			_polyline1.HorizontalAlignment = HorizontalAlignment.Left;
			_polyline2.HorizontalAlignment = HorizontalAlignment.Left;
		}

		protected override void OnNodeCrdChanged( int index, double x, double y ) {
			var p1 = (Polyline)Shape1;
			var p2 = (Polyline)Shape2;
			p1.Points[index] = new Point( x, y );
			p2.Points[index] = new Point( x, y );
			// Moving the first corner also moves the closing copy at the end.
			if ( index == 0 ) {
				p1.Points[p1.Points.Count - 1] = new Point( x, y );
				p2.Points[p1.Points.Count - 1] = new Point( x, y );
			}
		}

		protected override void OnButtonInsert( int index, Point point ) {
			var p1 = (Polyline)Shape1;
			var p2 = (Polyline)Shape2;
			p1.Points.Insert( index + 1, point );
			p2.Points.Insert( index + 1, point );
			// A new first corner of a closed outline also replaces the closing copy.
			if ( index == -1 && IsShapeReady ) {
				p1.Points[p1.Points.Count - 1] = point;
				p2.Points[p2.Points.Count - 1] = point;
			}
		}

		protected override void OnDeletePoint( int index ) {
			_polyline1.Points.RemoveAt( index );
			_polyline2.Points.RemoveAt( index );
			// Once the first corner is gone, the closing copy is replaced by the new first point.
			if ( IsShapeReady && index == 0 && _polyline1.Points.Count > 0 ) {
				_polyline1.Points[_polyline1.Points.Count - 1] = _polyline1.Points[0];
				_polyline2.Points[_polyline2.Points.Count - 1] = _polyline2.Points[0];
			}
		}

		protected override void OnShapeMouseDown( Point point, MouseButtonEventArgs e ) {
			if ( !IsShapeReady )
				return;
			// Clicking a ready outline adds a corner on the edge found nearest to the click.
			int index = SolveInsertIndex( point.X, point.Y );
			InsertButton( index, point );
		}

		/// <summary>
		/// Returns the perpendicular distance from (xC, yC) to the line through the segment, but
		/// only when the point lies within the segment's length of both ends; otherwise MaxValue.
		/// For segment (0,0)-(10,0) and point (5,3): length 10, both end distances about 5.83, and
		/// |10 * (0 - 3) - (0 - 5) * 0| / 10 gives 3.
		/// </summary>
		private static double GetDist( double xC, double yC, double x1, double y1, double x2, double y2 ) {
			// Длина отрезка.
			double dist = ( x2 - x1 ) * ( x2 - x1 ) + ( y2 - y1 ) * ( y2 - y1 );
			dist = Math.Sqrt( dist );

			double distPoints = Math.Sqrt( ( x2 - xC ) * ( x2 - xC ) + ( y2 - yC ) * ( y2 - yC ) );

			double distCenter = ( x1 - xC ) * ( x1 - xC ) + ( y1 - yC ) * ( y1 - yC );
			distCenter = Math.Sqrt( distCenter );

			if ( distPoints > dist || distCenter > dist )
				return double.MaxValue;

			return Math.Abs( ( x2 - x1 ) * ( y1 - yC ) - ( x1 - xC ) * ( y2 - y1 ) ) / dist;
		}

		/// <summary>
		/// Edge i runs from corner i to i + 1, the last one wrapping back to corner 0, and the
		/// result is the edge's start, so InsertButton puts the new corner between its ends. If no
		/// edge qualifies, -1 makes the insert go in front.
		/// </summary>
		private int SolveInsertIndex( double x, double y ) {
			double minDist = double.MaxValue;
			int insertPointIndex = -1;
			for ( int i = 0; i < ButtonsCount; i++ ) {
				double xO, yO, xO2, yO2;
				if ( i != ButtonsCount - 1 ) {
					// первая точка многоугольника
					xO = GetButton( i ).X;
					yO = GetButton( i ).Y;
					// вторая точка многоугольника
					xO2 = GetButton( i + 1 ).X;
					yO2 = GetButton( i + 1 ).Y;
				}
				else {
					xO = GetButton( ButtonsCount - 1 ).X;
					yO = GetButton( ButtonsCount - 1 ).Y;
					// вторая точка многоугольника
					xO2 = GetButton( 0 ).X;
					yO2 = GetButton( 0 ).Y;
				}
				// находим расстояние от точки к данному отрезку многоугольника
				double dist = GetDist( x, y, xO, yO, xO2, yO2 );
				if ( dist < minDist ) {
					minDist = dist;
					insertPointIndex = i;
				}
			}
			return insertPointIndex;
		}

		protected override void OnRenderMouseDown( Point point, MouseButtonEventArgs e ) {
			if ( IsShapeReady )
				return;
			e.Handled = true;
			InsertButton( ButtonsCount - 1, point );
		}

		protected override void OnRectMouseDown( RectWrapper wr, MouseButtonEventArgs e ) {
			// Right-click removes a corner, subject to the three-corner minimum.
			if ( e.ChangedButton == MouseButton.Right ) {
				RemoveButton( wr );
				return;
			}
			if ( IsShapeReady )
				SelectedButton = wr;
			else
				ProcessButtonInicMode( wr );
		}

		/// <summary>
		/// Closes the outline at the clicked corner when it and the corners after it number at
		/// least three. E.g. clicking corner 2 of 5 removes corners 1 and then 0, counting down so
		/// the positions still to be removed are not shifted, and leaves three corners.
		/// </summary>
		private void ProcessButtonInicMode( RectWrapper btn ) {
			int i = btn.ButtonIndex;
			if ( ButtonsCount - i >= MinPointsCountInShape ) {
				for ( int j = i - 1; j >= 0; --j ) {
					RectWrapper wr = GetButton( j );
					RemoveButton( wr );
				}
				StopDraw();
			}
		}

		/// <summary>
		/// Closes the outline by repeating the first point at the end.
		/// </summary>
		protected override void OnStopDraw() {
			var p1 = (Polyline)Shape1;
			var p2 = (Polyline)Shape2;
			p1.Points.Add( p1.Points[0] );
			p2.Points.Add( p2.Points[0] );
		}

		/// <summary>
		/// Picks the point with the smallest squared Y, which is the topmost one when no Y is
		/// negative.
		/// </summary>
		protected override Point GetIconsCrd() {
			double maxY = double.MaxValue;
			Point iconsCenter = new Point();
			foreach ( var p in _polyline1.Points ) {
				double y = p.Y * p.Y;
				if ( y < maxY ) {
					maxY = y;
					iconsCenter = p;
				}
			}
			return iconsCenter;
		}

		protected override void OnUnload() {
			DeleteAllTempLines();
		}
	}
}
