using System;
using System.Windows.Media;
using Gardalor.DirectView.Base;

namespace Gardalor.GUI
{
    internal interface IImageSourceRender
    {
        bool IsDirect3DRenderingActivated { get; }

        ImageSource ImageSourceOrDefault { get; }

        DateTime LastRenderedFrameTimeUtc { get; }

        void Reinitialize(Int32Size renderSize, IppScaleQuality scaleQuality, bool isDirect3DRenderingActivated);

        bool DisplayBytes(DateTime frameTimeUtc, int frameWidth, int frameHeight, int frameStride, McPixelFormats frameFormat, IntPtr decodedBytesPtr);

        bool DisplayTexture(DateTime frameTimeUtc, IDirectViewDeviceBuffer directViewDeviceBuffer);
    }
}
