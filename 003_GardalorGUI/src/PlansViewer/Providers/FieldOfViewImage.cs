using System.Windows.Controls;

namespace Gardalor.GUI.PlansViewer.Providers
{
    public class FieldOfViewImage : Image
    {
    }
}
