/*
 * Code-behind for a user control whose constructor just loads its XAML.
 */
using System.Windows.Controls;

namespace Gardalor.GUI.Doorphone.Views
{
    public partial class DoorphoneCallView : UserControl
    {
        public DoorphoneCallView()
        {
            InitializeComponent();
        }
    }
}
