/*
 * Code-behind for the left pane of the cross-camera tracking view; it only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Interaction logic for CrossCameraTrackingLeft.xaml
    /// </summary>
    [UsedImplicitly]
    public partial class CrossCameraTrackingLeft
    {
        public CrossCameraTrackingLeft()
        {
            InitializeComponent();
        }
    }
}
