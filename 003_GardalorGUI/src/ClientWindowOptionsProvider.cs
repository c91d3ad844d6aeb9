/*
 * Mirrors the client window's position, size and maximized flag onto the Session passed in. Reads
 * come straight from the Session, so each property returns the last value written through the
 * update methods.
 */
using System.Windows;

namespace Gardalor.GUI
{
	public class ClientWindowOptionsProvider
	{
		public double WindowLeftPos => _session.WindowLeftPos;
		public double WindowTopPos => _session.WindowTopPos;
		public double WindowWidth => _session.WindowWidth;
		public double WindowHeight => _session.WindowHeight;
		public bool WindowMaximized => _session.WindowMaximized;

		private readonly Session _session;

		public ClientWindowOptionsProvider(Session session)
		{
			_session = session;
		}

		/// <summary>
		/// Splits the Rect into its four values and defers to the numeric overload, so both
		/// overloads write the same Session fields.
		/// </summary>
		public void UpdateWindowBounds(Rect windowBounds)
		{
			UpdateWindowBounds(windowBounds.Left, windowBounds.Top, windowBounds.Width, windowBounds.Height);
		}

		public void UpdateWindowBounds(double left, double top, double width, double height)
		{
			_session.WindowLeftPos = left;
			_session.WindowTopPos = top;
			_session.WindowWidth = width;
			_session.WindowHeight = height;
		}

		public void UpdateWindowMaximized(bool isWindowMaximized)
		{
			_session.WindowMaximized = isWindowMaximized;
		}
	}
}
