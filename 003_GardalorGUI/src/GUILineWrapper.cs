/*
 * Wraps a WPF Line drawn on a panel and, for non-background lines, a handle rectangle at each end.
 * The constructor adds the line to the panel, styles it or hides it with zero stroke, then adds
 * the handles and forwards their clicks as this wrapper's MouseDown event. ReScaleCrd and
 * ReSolveCrd move the handles back to the line's current endpoints after the line has moved, and
 * RemoveFromRender takes the handles and the line off the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Gardalor.GUI
{
    public class GUILineWrapper
	{
		public readonly Line Owner;
		public readonly int Index;
		private readonly GUIRectWrapper _first;
		private readonly GUIRectWrapper _second;
		private readonly Panel _render;

        public event EventHandler MouseDown;

        public GUILineWrapper(Panel render, Line owner, bool needButton1, bool needButton2, int index, bool isLineVisible, bool isBackground, bool zFirst)
		{
			_render = render;
			Owner = owner;
			// Lets code that only has the Line reach this wrapper.
			Owner.Tag = this;
			Index = index;
			_render.Children.Add(Owner);

            if (isLineVisible)
            {
                GUIDrawingFigure.InitShape(owner, isBackground, zFirst);
            }
            else
            {
                // A hidden line stays on the panel but is drawn with no thickness.
                owner.StrokeThickness = 0;
            }

		    // Background lines get no handles, so _first and _second stay null, which the null
		    // checks below rely on.
		    if (!isBackground)
		    {
                // Handles are always created here; needButton only decides whether the handle has
                // a visible size and whether its clicks are forwarded.
                _first = new GUIRectWrapper(owner, -1, owner.X1, owner.Y1, needButton1, true);
                _render.Children.Add(_first.Rect);

                _second = new GUIRectWrapper(owner, -1, owner.X2, owner.Y2, needButton2, true);
                _render.Children.Add(_second.Rect);

                if (needButton1)
                {
                    _first.Rect.MouseDown += Owner_MouseDown;
                }

                if (needButton2)
                {
                    _second.Rect.MouseDown += Owner_MouseDown;
                }
            }
        }

        private void Owner_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Raised with the wrapper as sender, not the clicked rectangle.
            if (MouseDown != null)
                MouseDown(this, EventArgs.Empty);
        }

		public void RemoveFromRender()
		{
			if (_first != null && _render.Children.Contains(_first.Rect))
			{
				_render.Children.Remove(_first.Rect);
			}

			if (_second != null && _render.Children.Contains(_second.Rect))
			{
				_render.Children.Remove(_second.Rect);
			}

            if (_first != null)
            {
                _first.Rect.MouseDown -= Owner_MouseDown;
            }

            if (_second != null)
            {
                _second.Rect.MouseDown -= Owner_MouseDown;
            }

            _render.Children.Remove(Owner);
		}

		public void ReScaleCrd(double xScale, double yScale)
		{
			if (_first != null)
			{
				_first.SetCrd(Owner.X1, Owner.Y1);
			}

			if (_second != null)
			{
				_second.SetCrd(Owner.X2, Owner.Y2);
			}
		}

		public void ReSolveCrd()
		{
			if (_first != null)
			{
				_first.SetCrd(Owner.X1, Owner.Y1);
			}

			if (_second != null)
			{
				_second.SetCrd(Owner.X2, Owner.Y2);
			}
		}
	}
}
