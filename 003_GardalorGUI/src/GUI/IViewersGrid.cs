namespace Gardalor.GUI
{
    public interface IViewersGrid
    {
        int FindVideoViewerIndex(VideoViewer viewer);

        int FindGridCellStubIndex(GridCellStub gridCellStub);
    }
}
