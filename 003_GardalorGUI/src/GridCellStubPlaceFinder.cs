/*
 * Reports where a grid cell stub sits by asking the viewers grid on every call, so no index is
 * stored here.
 */
namespace Gardalor.GUI
{
	class GridCellStubPlaceFinder : IPlaceFinder
	{
		public GridCellStubPlaceFinder(GridCellStub gridCellStub, IViewersGrid viewersGrid)
		{
			_gridCellStub = gridCellStub;
			_viewersGrid = viewersGrid;
		}

		public int GetPlaceIndex()
		{
			return _viewersGrid.FindGridCellStubIndex(_gridCellStub);
		}

		readonly GridCellStub _gridCellStub;
		readonly IViewersGrid _viewersGrid;
	}
}
