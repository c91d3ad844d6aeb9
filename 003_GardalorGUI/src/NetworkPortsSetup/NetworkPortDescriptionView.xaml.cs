/*
 * Code-behind for a single port row; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Gardalor.GUI.NetworkPortsSetup
{
    public partial class NetworkPortDescriptionView : UserControl
    {
        public NetworkPortDescriptionView()
        {
            InitializeComponent();
        }
    }
}
