/*
 * Lets the user place and drag square handles on a panel to build a figure drawn as two stacked
 * shapes, a solid one and a dashed copy, while subclasses turn handle changes into shape geometry
 * through the abstract hooks. Mouse handlers on the panel and on each handle route clicks to those
 * hooks, and InsertButton and RemoveButton keep every handle's ButtonIndex equal to its list
 * position. StopDraw ends drawing once, raising ShapeReady and ending the turning of empty-area
 * clicks into handles. Points exchanges handle centers scaled to the panel's size, Unload detaches
 * everything, and background figures get no mouse handling at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GUISDK.Themes;
using Point = System.Windows.Point;

namespace Gardalor.GUI {
	public abstract class DrawingFigure {
		protected const int MinPointsCountInShape = 3;

		private readonly Panel _render;
		private readonly bool _isBackground;

		private readonly List<RectWrapper> _buttons;
		private readonly List<LineWrapper> _additionalLines;
		protected RectWrapper SelectedButton;

		/// <summary>
		/// Points assigned before the panel has a laid-out size; RenderSizeChanged replays them
		/// once it has one.
		/// </summary>
		private List<Point> _tempSavedPoints;

		protected abstract void OnShapeMouseDown( Point point, MouseButtonEventArgs e );

		protected abstract void OnRenderMouseDown( Point point, MouseButtonEventArgs e );

		protected abstract void OnNodeCrdChanged( int index, double x, double y );

		protected abstract void OnDeletePoint( int index );

		protected abstract void OnButtonInsert( int index, Point point );

		protected abstract void OnRectMouseDown( RectWrapper wr, MouseButtonEventArgs e );

		protected abstract void OnUnload();

		protected abstract Point GetIconsCrd();

		public event EventHandler ShapeRemoved;

		/// <summary>
		/// The first shape of a pair gets a solid orange stroke and the second a dashed 3-on-3
		/// stroke in a fixed opaque color; background figures use thickness 1, others 3. Since the
		/// constructor adds the second shape to the panel after the first, the dashes lie over the
		/// solid line.
		/// </summary>
		public static void InitShape( Shape shape, bool isBackground, bool isZFirst ) {
			if ( isBackground ) {
				if ( isZFirst ) {
					shape.Stroke = StyleDictionary.OrangeBrush;
					shape.StrokeThickness = 1;
				}
				else {
					shape.Stroke = new SolidColorBrush( Color.FromArgb( 0xff, 255, 245, 220 ) );
					shape.StrokeThickness = 1;
					DoubleCollection collection = new DoubleCollection {3, 3};
					shape.StrokeDashArray = collection;
				}
			}
			else {
				if ( isZFirst ) {
					shape.Stroke = StyleDictionary.OrangeBrush;
					shape.StrokeThickness = 3;
				}
				else {
					shape.Stroke = new SolidColorBrush( Color.FromArgb( 0xff, 255, 245, 220 ) );
					shape.StrokeThickness = 3;
					DoubleCollection collection = new DoubleCollection {3, 3};
					shape.StrokeDashArray = collection;
				}
			}
		}

		protected Shape Shape1 { get; }

		protected Shape Shape2 { get; }

		protected bool IsShapeReady { get; private set; }

		protected double RenderWidth => _render.Width;

		protected double RenderHeight => _render.Height;

		protected RectWrapper GetButton( int index ) {
			return _buttons[index];
		}

		protected int ButtonsCount => _buttons.Count;

		protected void SetButtonPosition( int index, double x, double y ) {
			_buttons[index].SetCrd( x, y );
		}

		public void ToggleFillTransparency( bool makeTransparent ) {
			// With hit testing off, clicks pass through both shapes and ShapeMouseDown no longer
			// fires.
			Shape1.IsHitTestVisible = !makeTransparent;
			Shape2.IsHitTestVisible = !makeTransparent;
		}

		protected virtual void OnShapeChanged() {
			ShapeChanged?.Invoke( this, EventArgs.Empty );
		}

		public event EventHandler ShapeReady;
		public event EventHandler ShapeChanged;

		/// <summary>
		/// Handle centers as fractions of the panel's laid-out size, e.g. a center at (50, 25) on a
		/// 200 by 100 panel reads as (0.25, 0.25); null until the panel has a positive size.
		/// </summary>
		public List<Point> Points {
			get {
				if ( _render == null )
					return null;
				if ( _render.ActualWidth <= 0 || _render.ActualHeight <= 0 )
					return null;
				double xScale = 1d / _render.ActualWidth;
				double yScale = 1d / _render.ActualHeight;
				return _buttons.Select( rw => new Point( rw.XCenter * xScale, rw.YCenter * yScale ) ).ToList();
			}
			set {
				// Before layout the points are only stored, and RenderSizeChanged applies them
				// later.
				if ( _render == null || _render.ActualWidth <= 0 || _render.ActualHeight <= 0 ) {
					_tempSavedPoints = value;
					return;
				}

				_tempSavedPoints = null;
				double xScale = _render.ActualWidth;
				double yScale = _render.ActualHeight;
				int i = 0;
				// InsertButton places after index i - 1, so the first point goes in with -1 and
				// the k-th lands at position k. Loading then ends drawing through StopDraw, so a
				// loaded figure is ready for editing at once.
				foreach ( var scaledP in value.Select( p => new Point( p.X * xScale, p.Y * yScale ) ) ) {
					InsertButton( i - 1, scaledP );
					++i;
				}
				StopDraw();
				AfterLoadPoints();
			}
		}

		protected virtual void AfterLoadPoints() {
		}

		protected DrawingFigure( Panel render, Shape shape1, Shape shape2, bool isBackground ) {
			_isBackground = isBackground;
			Shape1 = shape1;
			Shape2 = shape2;
			_additionalLines = new List<LineWrapper>();
			if ( !isBackground ) {
				Shape1.MouseDown += ShapeMouseDown;
				Shape2.MouseDown += ShapeMouseDown;
			}

			IsShapeReady = false;
			render.Children.Add( Shape1 );
			render.Children.Add( Shape2 );

			_buttons = new List<RectWrapper>();

			_render = render;

			_render.SizeChanged += RenderSizeChanged;
			if ( !_isBackground ) {
				_render.MouseLeftButtonDown += RenderMouseLeftButtonDown;
				_render.MouseLeftButtonUp += RenderMouseLeftButtonUp;
				_render.MouseLeave += RenderMouseLeave;
				_render.MouseMove += RenderMouseMove;
			}
			if ( _tempSavedPoints != null ) {
				Points = _tempSavedPoints;
			}
		}

		/// <summary>
		/// Rescales each handle by the ratio of new to old size, e.g. a width going from 400 to 800
		/// moves a center at x 100 to 200, and reports each move to the subclass. The first layout
		/// has a zero previous size and is skipped, and pending loaded points take priority over
		/// rescaling.
		/// </summary>
		private void RenderSizeChanged( object sender, SizeChangedEventArgs e ) {
			if ( _tempSavedPoints != null ) {
				Points = _tempSavedPoints;
				return;
			}

			if ( e.PreviousSize.Width <= 0 || e.PreviousSize.Height <= 0 )
				return;
			double persentX = e.NewSize.Width / e.PreviousSize.Width;
			double persentY = e.NewSize.Height / e.PreviousSize.Height;
			for ( int i = 0; i < _buttons.Count; i++ ) {
				var rw = _buttons[i];
				double newX = rw.XCenter * persentX;
				double newY = rw.YCenter * persentY;
				rw.SetCrd( newX, newY );
				OnNodeCrdChanged( rw.ButtonIndex, newX, newY );
			}
			OnSizeChanged();
		}

		protected virtual void OnSizeChanged() {
		}

		private void ShapeMouseDown( object sender, MouseButtonEventArgs e ) {
			if ( e.Handled )
				return;
			// Marking the click handled keeps the panel's button-down handler, which checks
			// Handled, from also treating it as an empty-area click.
			e.Handled = true;
			double x = Mouse.GetPosition( _render ).X;
			double y = Mouse.GetPosition( _render ).Y;
			OnShapeMouseDown( new Point( x, y ), e );
		}

		private void RenderMouseLeftButtonDown( object sender, MouseButtonEventArgs e ) {
			if ( e.Handled )
				return;
			double x = Mouse.GetPosition( _render ).X;
			double y = Mouse.GetPosition( _render ).Y;
			OnRenderMouseDown( new Point( x, y ), e );
		}

		private void RenderMouseMove( object sender, MouseEventArgs e ) {
			// Drags the handle a subclass selected in OnRectMouseDown; leaving the panel's bounds
			// drops the selection rather than clamping the position.
			if ( SelectedButton == null )
				return;
			double x = Mouse.GetPosition( _render ).X;
			double y = Mouse.GetPosition( _render ).Y;
			if ( x < 0 || y < 0 || x > _render.ActualWidth || y > _render.ActualHeight ) {
				SelectedButton = null;
				return;
			}
			int id = SelectedButton.ButtonIndex;
			SelectedButton.SetCrd( x, y );
			OnNodeCrdChanged( id, x, y );
			OnShapeChanged();
		}

		private void RenderMouseLeave( object sender, MouseEventArgs e ) {
			SelectedButton = null;
		}

		private void RenderMouseLeftButtonUp( object sender, MouseButtonEventArgs e ) {
			SelectedButton = null;
		}

		/// <summary>
		/// index names the handle the new one follows, so -1 inserts at the front. Later handles
		/// are renumbered first, e.g. inserting after 0 in 0, 1, 2 turns the old 1 and 2 into 2 and
		/// 3 and gives the new handle 1. Subclasses receive the same predecessor index in
		/// OnButtonInsert and add one themselves.
		/// </summary>
		protected void InsertButton( int index, Point point ) {
			RectWrapper wr;
			for ( int i = index + 1; i < _buttons.Count; ++i ) {
				_buttons[i].ButtonIndex += 1;
			}
			// Background handles are created with both flags off and get no mouse handlers.
			if ( _isBackground ) {
				wr = new RectWrapper( Shape1, index + 1, point.X, point.Y, false, false );
			}
			else {
				wr = new RectWrapper( Shape1, index + 1, point.X, point.Y );
				wr.Rect.MouseDown += RectMouseDown;
				wr.Rect.MouseUp += RectMouseUp;
			}
			_buttons.Insert( index + 1, wr );
			_render.Children.Add( wr.Rect );
			OnButtonInsert( index, point );
			OnShapeChanged();
		}

		private void DeleteAll() {
			// Runs from the last handle down, so subclasses that delete by position, such as the
			// polyline's RemoveAt, keep earlier positions valid.
			for ( int i = _buttons.Count - 1; i >= 0; --i ) {
				RectWrapper wr = _buttons[i];
				wr.Rect.MouseDown -= RectMouseDown;
				wr.Rect.MouseUp -= RectMouseUp;
				_render.Children.Remove( wr.Rect );
				OnDeletePoint( _buttons[i].ButtonIndex );
			}
			_buttons.Clear();

			Shape1.MouseDown -= ShapeMouseDown;
			Shape2.MouseDown -= ShapeMouseDown;
			_render.MouseMove -= RenderMouseMove;
			_render.MouseLeftButtonDown -= RenderMouseLeftButtonDown;
			_render.SizeChanged -= RenderSizeChanged;
			_render.MouseLeftButtonUp -= RenderMouseLeftButtonUp;
			_render.MouseLeave -= RenderMouseLeave;

			_render.Children.Remove( Shape1 );
			_render.Children.Remove( Shape2 );
			ShapeRemoved?.Invoke( this, EventArgs.Empty );
		}

		protected void RemoveButton( RectWrapper wr ) {
			// A figure at or below the minimum keeps all its handles, so a polygon never drops
			// under three corners.
			if ( _buttons.Count <= MinPointsCountInShape )
				return;
			// The subclass hears of the deletion while indices still match its geometry. After
			// removal the following handles have shifted into wr's old position, so renumbering
			// starts there, e.g. removing 1 of 0..3 turns the old 2 and 3 into 1 and 2.
			OnDeletePoint( wr.ButtonIndex );
			_buttons.Remove( wr );
			wr.Rect.MouseDown -= RectMouseDown;
			wr.Rect.MouseUp -= RectMouseUp;
			_render.Children.Remove( wr.Rect );
			for ( int i = wr.ButtonIndex; i < _buttons.Count; ++i ) {
				_buttons[i].ButtonIndex -= 1;
			}
			OnShapeChanged();
		}

		private void RectMouseDown( object sender, MouseButtonEventArgs e ) {
			if ( e.Handled )
				return;
			e.Handled = true;
			// A press while a handle is already selected only clears the selection; otherwise the
			// rectangle's Tag is expected to hold its RectWrapper.
			if ( SelectedButton != null ) {
				SelectedButton = null;
				return;
			}
			var wr = (RectWrapper)((Rectangle)sender).Tag;
			OnRectMouseDown( wr, e );
		}

		private void RectMouseUp( object sender, MouseButtonEventArgs e ) {
			SelectedButton = null;
		}

		protected void StopDraw() {
			// Runs once: ShapeReady fires before the flag flips, and afterwards empty-area clicks
			// no longer reach OnRenderMouseDown.
			if ( IsShapeReady )
				return;
			ShapeReady?.Invoke( this, EventArgs.Empty );
			IsShapeReady = true;
			_render.MouseLeftButtonDown -= RenderMouseLeftButtonDown;
			OnStopDraw();
		}

		protected virtual void OnStopDraw() {
		}

		public void Unload() {
			OnUnload();
			DeleteAll();
		}

		protected void AddTempLine( Line newLine, bool firstVisible, bool secondVisible, int index, bool isLineVisible,
									bool zFirst, string st, string ttipText ) {
			var l = new LineWrapper( _render, newLine, firstVisible, secondVisible, index, isLineVisible, _isBackground,
				zFirst, st, ttipText );
			// On foreground figures, clicks on a visible line's owner and on the wrapper both
			// reach TempLineMouseDown; OwnerMouseDown expects the owner's Tag to hold its
			// LineWrapper.
			if ( !_isBackground ) {
				if ( isLineVisible )
					l.Owner.MouseDown += OwnerMouseDown;
				l.MouseDown += TempLineMouseDown;
			}
			_additionalLines.Add( l );
		}

		void OwnerMouseDown( object sender, MouseButtonEventArgs e ) {
			var lw = (LineWrapper)((Line)sender).Tag;
			TempLineMouseDown( lw, e );
		}

		protected virtual void TempLineMouseDown( object sender, EventArgs e ) {
		}

		protected void DeleteAllTempLines() {
			// Each temporary line is taken off the panel and unhooked, which SetDirection relies
			// on before it rebuilds its arrows.
			foreach ( var l in _additionalLines ) {
				l.RemoveFromRender();
				l.MouseDown -= TempLineMouseDown;
				l.Owner.MouseDown -= OwnerMouseDown;
			}
			_additionalLines.Clear();
		}
	}
}
