using System.Windows.Media;

namespace Gardalor.GUI.CrossCameraTracking
{
    internal interface IPatternDrawer
    {
        ImageSource GetPatternImage(TotalIndex index);
    }
}
