using System.Windows.Controls;

namespace Gardalor.GUI
{
    public class GridCellStub : UserControl
    {
    }
}
