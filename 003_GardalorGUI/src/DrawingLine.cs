/*
 * Draws a two-point line as a solid and a dashed Line kept on the same endpoints, plus direction
 * arrows chosen from the alert settings. Handle 0 drives the start (X1, Y1) of both lines and
 * handle 1 the end, and two clicks on the empty panel place them and finish drawing. Every shape
 * change and resize deletes and rebuilds all arrows through SetDirection, since they are computed
 * from the current endpoints.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Gardalor.Analysis.TrackerNS;

namespace Gardalor.GUI {
	public class DrawingLine : DrawingFigure {
		private readonly Line _line1;
		private readonly Line _line2;
		private readonly AlertSettings _settings;
		private readonly bool _usedWithPc;

		/// <summary>
		/// Passed as the index of the two arrow sets SetDirection builds; the first set is drawn
		/// with the direction flag true, the second with it false.
		/// </summary>
		private const int FirstLineIndex = 1;
		private const int SecondLineIndex = 2;

		public bool IsNeedProcessDirectionInternal { get; set; }

		/// <summary>
		/// The base constructor adds both lines to the panel before this body styles them, and the
		/// arrows are first built here from the stored settings.
		/// </summary>
		public DrawingLine( Panel render, AlertSettings settings, bool isBackground, bool usedWithPc = false ) : base( render, new Line(), new Line(), isBackground ) {
			_line1 = (Line)Shape1;
			_line2 = (Line)Shape2;
			_settings = settings;
			InitShape( _line1, isBackground, true );
			InitShape( _line2, isBackground, false );
			_line1.HorizontalAlignment = HorizontalAlignment.Left;
			_line2.HorizontalAlignment = HorizontalAlignment.Left;

			_usedWithPc = usedWithPc;
			SetDirection( _settings.Direction, _settings.PCVariant );
		}

		protected override Point GetIconsCrd() {
			return new Point();
		}

		/// <summary>
		/// index is the predecessor handle, so adding one gives the new handle's position: the
		/// first click arrives as -1 and sets the start, the second as 0 and sets the end. The
		/// count check runs after the base has already added the handle, so it is reached with the
		/// new handle counted.
		/// </summary>
		protected override void OnButtonInsert( int index, Point point ) {
			if ( ButtonsCount >= 3 )
				throw new System.Exception();
			++index;
			if ( index == 0 ) {
				_line1.X1 = point.X;
				_line1.Y1 = point.Y;
				_line2.X1 = point.X;
				_line2.Y1 = point.Y;
			}
			else {
				_line1.X2 = point.X;
				_line1.Y2 = point.Y;
				_line2.X2 = point.X;
				_line2.Y2 = point.Y;
			}
		}

		/// <summary>
		/// Deleting the start sends it to the origin; either way the end then collapses onto the
		/// start, leaving a zero-length line.
		/// </summary>
		protected override void OnDeletePoint( int index ) {
			if ( index == 0 ) {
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

		protected override void OnNodeCrdChanged( int index, double x, double y ) {
			if ( index == 0 ) {
				_line1.X1 = x;
				_line1.Y1 = y;
				_line2.X1 = x;
				_line2.Y1 = y;
			}
			else {
				_line1.X2 = x;
				_line1.Y2 = y;
				_line2.X2 = x;
				_line2.Y2 = y;
			}
		}

		protected override void OnRectMouseDown( RectWrapper wr, MouseButtonEventArgs e ) {
			// Handles can be dragged only once both points exist.
			if ( IsShapeReady )
				SelectedButton = wr;
		}

		protected override void OnRenderMouseDown( Point point, MouseButtonEventArgs e ) {
			if ( IsShapeReady )
				return;
			e.Handled = true;
			// While drawing, each click appends a handle after the last one, and the click that
			// makes two finishes the line.
			if ( ButtonsCount < 2 ) {
				InsertButton( ButtonsCount - 1, point );
				if ( ButtonsCount == 2 ) {
					StopDraw();
				}
			}
		}

		protected override void OnShapeMouseDown( Point point, MouseButtonEventArgs e ) {
			
		}

		protected override void OnShapeChanged() {
			base.OnShapeChanged();
			SetDirection( _settings.Direction, _settings.PCVariant );
		}

		protected override void OnSizeChanged() {
			SetDirection( _settings.Direction, _settings.PCVariant );
		}

		/// <summary>
		/// Builds two triples of arrow lines from Shape1's current endpoints, one triple styled
		/// like the solid line and one like the dashed copy; all are kept out of hit testing, and
		/// Shape1 is too. Only the first line of each triple carries the title, while all carry the
		/// tooltip.
		/// </summary>
		private void AddArr( bool dir1, int index, bool isVisible, string title, string ttText ) {
			var line1 = new Line { IsHitTestVisible = false };
			var line2 = new Line { IsHitTestVisible = false };
			var line3 = new Line { IsHitTestVisible = false };

			var line4 = new Line { IsHitTestVisible = false };
			var line5 = new Line { IsHitTestVisible = false };
			var line6 = new Line { IsHitTestVisible = false };

			var mainLine = (Line)Shape1;
			mainLine.IsHitTestVisible = false;

			GUIDrawArrowHelper.DrawArr( dir1, mainLine.X1, mainLine.Y1, mainLine.X2, mainLine.Y2, line1, line2, line3 );
			GUIDrawArrowHelper.DrawArr( dir1, mainLine.X1, mainLine.Y1, mainLine.X2, mainLine.Y2, line4, line5, line6 );

			AddTempLine( line1, false, false, index, isVisible, true, title, ttText );
			AddTempLine( line2, false, false, index, isVisible, true, null, ttText );
			AddTempLine( line3, false, false, index, isVisible, true, null, ttText );
			AddTempLine( line4, false, false, index, isVisible, false, title, ttText );
			AddTempLine( line5, false, false, index, isVisible, false, null, ttText );
			AddTempLine( line6, false, false, index, isVisible, false, null, ttText );
		}

		/// <summary>
		/// For Both on a people-counting line, both arrows show, labeled Entering and Exiting and
		/// swapped when the direction is not Normal. FromOneSide shows one Entering arrow, the
		/// first for Normal and the second otherwise; InFromOtherSide shows one Exiting arrow, the
		/// first for Inverted. Without people counting the labels stay empty and the arrow shown
		/// follows the same choice, with Both behaving like FromOneSide, and any other variant
		/// leaves both arrows hidden.
		/// </summary>
		public void SetDirection( Direction dir, PeopleCountingVariant pcVariant ) {
			DeleteAllTempLines();

			bool dir1 = false;
			string stName1 = "";
			string tt1 = "";
			bool dir2 = false;
			string stName2 = "";
			string tt2 = "";
			if ( pcVariant == PeopleCountingVariant.Both ) {
				if ( _usedWithPc ) {
					dir1 = true;
					dir2 = true;
					if ( dir == Direction.Normal ) {
						stName1 = Localization.Strings.GUI.Tracker.MainWindowPC.Entering;
						tt1 = Localization.Strings.GUI.Tracker.MainWindowPC.PeopleDirectionEntering;
						stName2 = Localization.Strings.GUI.Tracker.MainWindowPC.Exiting;
						tt2 = Localization.Strings.GUI.Tracker.MainWindowPC.PeopleDirectionExiting;
					}
					else {
						stName1 = Localization.Strings.GUI.Tracker.MainWindowPC.Exiting;
						tt1 = Localization.Strings.GUI.Tracker.MainWindowPC.PeopleDirectionExiting;
						stName2 = Localization.Strings.GUI.Tracker.MainWindowPC.Entering;
						tt2 = Localization.Strings.GUI.Tracker.MainWindowPC.PeopleDirectionEntering;
					}
				}
				else {
					dir1 = dir == Direction.Normal;
					dir2 = dir == Direction.Inverted;
				}
			}
			if ( pcVariant == PeopleCountingVariant.FromOneSide ) {
				if ( _usedWithPc ) {
					if ( dir == Direction.Normal ) {
						dir1 = true;
						stName1 = Localization.Strings.GUI.Tracker.MainWindowPC.Entering;
						tt1 = Localization.Strings.GUI.Tracker.MainWindowPC.PeopleDirectionEntering;
					}
					else {
						dir2 = true;
						stName2 = Localization.Strings.GUI.Tracker.MainWindowPC.Entering;
						tt2 = Localization.Strings.GUI.Tracker.MainWindowPC.PeopleDirectionEntering;
					}
				}
				else {
					dir1 = dir == Direction.Normal;
					dir2 = dir == Direction.Inverted;
				}
			}
			if ( pcVariant == PeopleCountingVariant.InFromOtherSide ) {
				if ( _usedWithPc ) {
					if ( dir == Direction.Inverted ) {
						dir1 = true;
						stName1 = Localization.Strings.GUI.Tracker.MainWindowPC.Exiting;
						tt1 = Localization.Strings.GUI.Tracker.MainWindowPC.PeopleDirectionExiting;
					}
					else {
						dir2 = true;
						stName2 = Localization.Strings.GUI.Tracker.MainWindowPC.Exiting;
						tt2 = Localization.Strings.GUI.Tracker.MainWindowPC.PeopleDirectionExiting;
					}
				}
				else {
					dir1 = dir == Direction.Inverted;
					dir2 = dir == Direction.Normal;
				}
			}

			AddArr( true, FirstLineIndex, dir1, stName1, tt1 );
			AddArr( false, SecondLineIndex, dir2, stName2, tt2 );
		}

		protected override void OnUnload() {
			DeleteAllTempLines();
		}

		protected override void TempLineMouseDown( object sender, System.EventArgs e ) {
		}


		/// <summary>
		/// Reads the stored settings, not the values SetDirection was last given.
		/// </summary>
		public Direction GetDirection() {
			return _settings.Direction;
		}

		public AlertSettings GetSettings() {
			return _settings;
		}
	}
}
