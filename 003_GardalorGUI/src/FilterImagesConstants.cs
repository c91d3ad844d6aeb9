/*
 * Fixed height 255 and width 410 used when sizing filter images.
 */
namespace Gardalor.GUI
{
    public static class FilterImagesConstants
    {
        public const double HeightOfFilterImage = 255.0;
        public const double WidthOfFilterImage = 410.0;
    }
}
