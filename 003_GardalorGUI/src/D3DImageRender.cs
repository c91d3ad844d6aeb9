/*
 * Presents a Direct3D 9 texture through a WPF D3DImage by making the texture's first surface level
 * the image's back buffer and marking the whole image dirty so WPF recomposes it.
 */
using System.Windows;
using System.Windows.Interop;
using Gardalor.DirectView.Base;
using SlimDX.Direct3D9;
using Texture = SlimDX.Direct3D9.Texture;

namespace Gardalor.GUI
{
    /// <summary>
    /// Рендер в <see cref="System.Windows.Interop.D3DImage"/>
    /// </summary>
    internal class D3DImageRender
    {
        /// <summary>
        /// <see cref="System.Windows.Interop.D3DImage"/>
        /// </summary>
        public D3DImage D3DImage { get; }

        /// <inheritdoc />
        public D3DImageRender()
        {
            D3DImage = new D3DImage();
        }

        /// <summary>
        /// Отобразить текстуру.
        /// </summary>
        public bool DisplayTexture(System.DateTime frameTimeUtc, IDirectViewDeviceBuffer directViewDeviceBuffer)
        {
            // With no front buffer available, nothing is drawn and false is returned, so the
            // caller keeps its previous frame time.
            if (!D3DImage.IsFrontBufferAvailable)
            {
                return false;
            }

            // Unlock sits in finally so an exception from the texture calls does not leave the
            // image locked.
            try
            {
                D3DImage.Lock();

                using (var sharpDxTexture = Texture.FromPointer(directViewDeviceBuffer.ComPointer))
                using (var surface = sharpDxTexture.GetSurfaceLevel(0))
                {
                    D3DImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, surface.ComPointer);
                    // The dirty rectangle covers the full pixel size, which the image takes from
                    // the surface just set.
                    D3DImage.AddDirtyRect(new Int32Rect(0, 0, D3DImage.PixelWidth, D3DImage.PixelHeight));
                }

                return true;
            }
            finally
            {
                D3DImage.Unlock();
            }
        }
    }
}
