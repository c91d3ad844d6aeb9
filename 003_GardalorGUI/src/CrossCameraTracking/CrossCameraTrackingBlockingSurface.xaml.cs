/*
 * A BlockingSurface subclass whose only code loads its XAML markup.
 */
using System.Windows.Controls;
using GUISDK.Helpers;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Interaction logic for CrossCameraTrackingBlockingSurface.xaml
    /// </summary>
    public partial class CrossCameraTrackingBlockingSurface : BlockingSurface
    {
        public CrossCameraTrackingBlockingSurface()
        {
            InitializeComponent();
        }
    }
}
