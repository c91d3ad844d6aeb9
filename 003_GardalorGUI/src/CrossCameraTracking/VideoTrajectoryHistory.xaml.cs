/*
 * Code-behind for a user control. The constructor builds the XAML-defined content, and the
 * selection handler scrolls a list box so that its newly selected item is visible.
 */
using Gardalor.Config;
using GUISDK.Helpers;
using static Localization.Strings;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Interaction logic for VideoTrajectoryHistory.xaml
    /// </summary>
    public partial class VideoTrajectoryHistory : UserControl
    {
        #region Constructor

        public VideoTrajectoryHistory()
        {
            InitializeComponent();
        }


        #endregion


        #region Private methods 

        private void OnSelectionChanged(object sender,
            SelectionChangedEventArgs e)
        {
            if (sender != null
                && sender is ListBox)
            {
                ListBox listBox = (ListBox)sender;

                // When the selection is cleared there is no item to scroll to, so the handler
                // stops here.
                if (listBox.SelectedItem == null)
                {
                    return;
                }

                listBox.ScrollIntoView(listBox.SelectedItem);
            }
        }
        #endregion
    }
}
