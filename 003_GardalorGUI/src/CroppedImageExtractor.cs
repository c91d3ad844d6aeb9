using System;
using System.Windows.Media.Imaging;
using Gardalor.GUI.FrameExtensions;

namespace Gardalor.GUI
{
    /// <summary>
    /// Gives the sample picture of a search filter: the photo brought to the decoded RGB frame the search works with.
    /// </summary>
    internal class CroppedImageExtractor
    {
        private readonly VideoFrameExtractor _videoFrameExtractor;

        public CroppedImageExtractor(VideoFrameExtractor videoFrameExtractor)
        {
            _videoFrameExtractor = videoFrameExtractor ?? throw new ArgumentNullException(nameof(videoFrameExtractor));
        }

        public BitmapSource TryGetCroppedImage(BitmapSource image)
        {
            using (var frame = _videoFrameExtractor.ExtractDecodedFrameFromBitmap(image))
            {
                return frame?.GetBitmapSource();
            }
        }
    }
}
