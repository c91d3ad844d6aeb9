/*
 * Event data telling which viewer was placed at which grid index; both are fixed when created.
 */
using System;

namespace Gardalor.GUI
{
	public class ViewerPlacementEventArgs : EventArgs
	{
		public readonly int PlaceIndex;
		public readonly VideoViewer Viewer;

		public ViewerPlacementEventArgs(int placeIndex, VideoViewer viewer)
		{
			this.PlaceIndex = placeIndex;
			this.Viewer = viewer;
		}
	}
}
