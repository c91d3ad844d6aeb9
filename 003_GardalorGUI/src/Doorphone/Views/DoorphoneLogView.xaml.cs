/*
 * Code-behind user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Gardalor.GUI.Doorphone.Views
{
    public partial class DoorphoneLogView : UserControl
    {
        public DoorphoneLogView()
        {
            InitializeComponent();
        }
    }
}
