namespace Gardalor.GUI
{
    public class ArchiveViewerInitParams
    {
    }
}
