using GUISDK;

namespace Gardalor.GUI
{
    /// <summary>
    /// Interaction logic for ArchiveFragmentsModeLeftPanel.xaml
    /// </summary>
    public partial class ArchiveFragmentsModeLeftPanel
    {
        public ArchiveFragmentsModeLeftPanel()
        {
            InitializeComponent();
        }
    }
}
