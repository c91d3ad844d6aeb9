using System.Windows.Controls;

namespace Gardalor.GUI {
    /// <summary>
    /// Interaction logic for SimpleTree.xaml
    /// </summary>
    public partial class SimpleTree : UserControl {
        public SimpleTree() {
            InitializeComponent();
        }
    }
}
