/*
 * Delegates: one fills ImageData by reference; the other returns a bitmap and outputs its frame
 * time.
 */
using System.Windows.Media.Imaging;

namespace Gardalor.GUI
{
    public delegate void FillBitmapSourceHandler(ref ImageData imageData);

    public delegate BitmapSource LastBitmapSourceHandler(out System.DateTime lastFrameTime);
}
