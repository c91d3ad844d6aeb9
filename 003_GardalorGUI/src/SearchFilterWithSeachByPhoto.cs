/*
 * Declares an abstract search filter that also accepts a photo to search by.
 */
using System.Windows.Media.Imaging;
using Gardalor.Analysis;

namespace Gardalor.GUI
{
    abstract class SearchFilterWithSeachByPhoto : SearchFilterBase
    {
        public abstract void SetPhotoForSearch(BitmapSource image, MotionObjectIndex index);
    }
}
