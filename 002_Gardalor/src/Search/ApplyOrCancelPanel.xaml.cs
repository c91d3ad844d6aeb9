/*
 * Code-behind for the OK and Cancel buttons. Each click first stores its choice in Result and then
 * raises CloseSettingsWindow, so a handler that reads Result sees the button that was pressed.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.Search
{
    /// <summary>
    /// Interaction logic for ApplyOrCancelPanel.xaml
    /// </summary>
    public partial class ApplyOrCancelPanel : UserControl
    {
        public enum ModalResult
        {
            /// <summary>
            /// No is the default value, so Result reads No until a button is clicked.
            /// </summary>
            No = 0,
            Ok = 1,
            Cancel = 2
        }

        [Category("Behavior")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event RoutedEventHandler CloseSettingsWindow;

        public ModalResult Result;

        public ApplyOrCancelPanel()
        {
            InitializeComponent();
        }

        private void bOK_Click(object sender, RoutedEventArgs e)
        {
            Result = ModalResult.Ok;
            CloseSettingsWindow(this, null);
        }

        private void bCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = ModalResult.Cancel;
            CloseSettingsWindow(this, null);
        }
    }
}
