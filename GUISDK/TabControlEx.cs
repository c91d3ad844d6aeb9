using System.Windows.Controls;

namespace GUISDK
{
    public class TabControlEx : TabControl
    {
    }
}
