using System.Windows.Controls;

namespace Gardalor.GUI.LocalViews
{
    /// <summary>
    /// Interaction logic for ViewsEditorLeftPanel.xaml
    /// </summary>
    internal partial class ViewsEditorLeftPanel : UserControl
    {
        public ViewsEditorLeftPanel()
        {
            InitializeComponent();
        }
    }
}
