using System.Windows;

namespace Gardalor.GUI.Doorphone.Views
{
    public partial class DoorphoneRingingView : Window
    {
        public DoorphoneRingingView()
        {
            InitializeComponent();
        }
    }
}
