using System.Windows.Controls;

namespace Gardalor.GUI
{
    /// <summary>
    /// С чем работает цифровое увеличение просмотрщика.
    /// </summary>
    public class DigitalZoomParams
    {
        public DigitalZoomParams(VideoViewer videoViewer, VideoFrameViewer videoFrameViewer, UIElementCollection parentElements, MenuAction maDigitalZoom)
        {
            VideoViewer = videoViewer;
            VideoFrameViewer = videoFrameViewer;
            ParentElements = parentElements;
            MaDigitalZoom = maDigitalZoom;
        }

        public VideoViewer VideoViewer { get; }

        public VideoFrameViewer VideoFrameViewer { get; }

        public UIElementCollection ParentElements { get; }

        public MenuAction MaDigitalZoom { get; }
    }
}
