/*
 * Code-behind for the port list view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Gardalor.GUI.NetworkPortsSetup
{
    public partial class NetworkPortsSetupView : UserControl
    {
        public NetworkPortsSetupView()
        {
            InitializeComponent();
        }
    }
}
