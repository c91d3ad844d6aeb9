using Gardalor.Config;

namespace Gardalor.GUI.Gis.UIServices.Interfaces
{
    public interface IViewerBuilder
    {
        RtViewer BuildRealTime(SecChannel secChannel);

        ArchiveViewer BuildArchive(SecChannel secChannel);
    }
}
