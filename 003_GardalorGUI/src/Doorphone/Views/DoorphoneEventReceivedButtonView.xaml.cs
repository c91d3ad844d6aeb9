/*
 * Code-behind for a WPF user control; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace Gardalor.GUI.Doorphone.Views
{
    public partial class DoorphoneEventReceivedButtonView : UserControl
    {
        public DoorphoneEventReceivedButtonView()
        {
            InitializeComponent();
        }
    }
}
