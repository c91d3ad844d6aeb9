/*
 * Switches frame display between a Direct3D texture path and a byte path through an interop
 * bitmap. Reinitialize picks the mode and keeps only the matching renderer alive.
 * ImageSourceOrDefault exposes that renderer's image, and the two Display methods forward to it
 * and record the frame time on success. Both renderers start null, so Reinitialize must run before
 * any frame can be shown; until then the Display methods return false.
 */
using System;
using System.Windows.Media;
using Gardalor.DirectView.Base;

namespace Gardalor.GUI
{
    /// <summary>
    /// Рендер кадра в <see cref="ImageSource"/>.
    /// </summary>
    internal class ImageSourceRender : IDisposable, IImageSourceRender
    {
        /// <summary>
        /// After Reinitialize, at most one of these two is non-null, matching
        /// IsDirect3DRenderingActivated.
        /// </summary>
        private D3DImageRender _d3DImageRender;
        private InteropBitmapRender _interopBitmapRender;

        /// <inheritdoc />
        public bool IsDirect3DRenderingActivated { get; private set; }

        /// <inheritdoc />
        public ImageSource ImageSourceOrDefault
        {
            get
            {
                if (IsDirect3DRenderingActivated)
                {
                    return _d3DImageRender?.D3DImage;
                }

                // This is null until Reinitialize has run in bitmap mode, so callers must handle a
                // null image source.
                return _interopBitmapRender?.InteropBitmap;
            }
        }

        /// <inheritdoc />
        public DateTime LastRenderedFrameTimeUtc { get; private set; }

        /// <inheritdoc />
        public void Reinitialize(Int32Size renderSize, IppScaleQuality scaleQuality, bool isDirect3DRenderingActivated)
        {
            IsDirect3DRenderingActivated = isDirect3DRenderingActivated;

            if (!IsDirect3DRenderingActivated)
            {
                // The D3D renderer is only dropped, because the shown class has no Dispose.
                _d3DImageRender = null;

                // An existing bitmap renderer is reused across calls and only gets the new size
                // and scale quality.
                if (_interopBitmapRender == null)
                {
                    _interopBitmapRender = new InteropBitmapRender();
                }

                _interopBitmapRender.Reinitialize(renderSize, scaleQuality, IsDirect3DRenderingActivated);
            }
            else
            {
                // Switching to Direct3D disposes the bitmap renderer so its resources are released
                // at once.
                _interopBitmapRender?.Dispose();
                _interopBitmapRender = null;

                // In this mode renderSize and scaleQuality are ignored, because the D3DImage takes
                // its size from the back buffer.
                if (_d3DImageRender == null)
                {
                    _d3DImageRender = new D3DImageRender();
                }
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _interopBitmapRender?.Dispose();
            _interopBitmapRender = null;

            _d3DImageRender = null;
        }

        /// <inheritdoc />
        public bool DisplayBytes(
            DateTime frameTimeUtc,
            Int32 frameWidth,
            Int32 frameHeight,
            Int32 frameStride,
            McPixelFormats frameFormat,
            IntPtr decodedBytesPtr)
        {
            if (_interopBitmapRender == null)
            {
                return false;
            }

            var ret = _interopBitmapRender.DisplayBytes(frameTimeUtc, frameWidth, frameHeight, frameStride, frameFormat, decodedBytesPtr);

            // Only a successful display advances LastRenderedFrameTimeUtc, so a rejected frame
            // keeps the previous time.
            if (ret)
            {
                LastRenderedFrameTimeUtc = frameTimeUtc;
            }

            return ret;
        }

        /// <inheritdoc />
        public bool DisplayTexture(System.DateTime frameTimeUtc, IDirectViewDeviceBuffer directViewDeviceBuffer)
        {
            if (_d3DImageRender == null)
            {
                return false;
            }

            var ret = _d3DImageRender.DisplayTexture(frameTimeUtc, directViewDeviceBuffer);

            if (ret)
            {
                LastRenderedFrameTimeUtc = frameTimeUtc;
            }

            return ret;
        }
    }
}
