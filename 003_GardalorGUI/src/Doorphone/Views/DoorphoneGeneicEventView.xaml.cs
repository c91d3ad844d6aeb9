/*
 * Code-behind for a user control whose constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace Gardalor.GUI.Doorphone.Views
{
    public partial class DoorphoneGeneicEventView : UserControl
    {
        public DoorphoneGeneicEventView()
        {
            InitializeComponent();
        }
    }
}
