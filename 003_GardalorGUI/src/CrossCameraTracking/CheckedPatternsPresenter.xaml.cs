using System.Windows.Controls;

namespace Gardalor.GUI.CrossCameraTracking
{
    public partial class CheckedPatternsPresenter : UserControl
    {
        public CheckedPatternsPresenter()
        {
            InitializeComponent();
        }
    }
}
