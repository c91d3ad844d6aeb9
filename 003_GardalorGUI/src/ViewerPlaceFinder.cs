/*
 * Reports a video viewer's place in the viewers grid by querying the grid on each call rather than
 * caching it.
 */
namespace Gardalor.GUI
{
	internal class ViewerPlaceFinder : IPlaceFinder
	{
		public ViewerPlaceFinder(VideoViewer viewer, IViewersGrid viewersGrid)
		{
			_viewer = viewer;
			_viewersGrid = viewersGrid;
		}

		public int GetPlaceIndex()
		{
			return _viewersGrid.FindVideoViewerIndex(_viewer);
		}

		private readonly VideoViewer _viewer;
		private readonly IViewersGrid _viewersGrid;
	}
}
