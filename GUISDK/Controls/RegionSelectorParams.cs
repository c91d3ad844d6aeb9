using System.Windows.Media;

namespace GUISDK.Controls
{
    /// <summary>
    /// Кадр, в котором <see cref="RegionSelector"/> выбирает область.
    /// </summary>
    public class RegionSelectorParams
    {
        public RegionSelectorParams(ImageSource image)
        {
            Image = image;
        }

        public ImageSource Image { get; }
    }
}
