using Gardalor.Config;

namespace Gardalor.GUI
{
    public class RequestedVideoParams
    {
        public static readonly RequestedVideoParams Default =
            new RequestedVideoParams(new CameraStreamResolutions<Int32Size>(Int32Size.Empty), ZoomRect.CreateEmpty(), false);

        public RequestedVideoParams(CameraStreamResolutions<Int32Size> renderSizes, ZoomRect digitalZoomRect, bool isDisableH264GpuDecoding)
        {
            RenderSizes = renderSizes;
            DigitalZoomRect = digitalZoomRect ?? ZoomRect.CreateEmpty();
            IsDisableH264GpuDecoding = isDisableH264GpuDecoding;
        }

        public CameraStreamResolutions<Int32Size> RenderSizes { get; }

        public ZoomRect DigitalZoomRect { get; }

        public bool IsDisableH264GpuDecoding { get; }
    }
}
