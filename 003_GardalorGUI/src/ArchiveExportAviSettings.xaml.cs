/*
 * Settings panel that offers 30 or 60 fps for AVI export, reports the chosen rate and closes its
 * host window from a button.
 */
using System.Windows;

namespace Gardalor.GUI
{
    /// <summary>
    /// Interaction logic for ArchiveExportAviSettings.xaml
    /// </summary>
    public partial class ArchiveExportAviSettings : Gardalor.Avi.IAviExportSettings
    {
        /// <summary>
        /// Items are boxed doubles, so the unboxing cast needs a selection to exist.
        /// </summary>
        public double FpsVideoAvi => (double)FpsCombobox.SelectedValue;

        private static readonly double[] AvaliableFps = { 30, 60 };

        public ArchiveExportAviSettings()
        {
            InitializeComponent();            
            foreach (var i in AvaliableFps)
            {
                FpsCombobox.Items.Add(i);                
            }
            // Preselects 30 fps so FpsVideoAvi has a value before the user picks one.
            FpsCombobox.SelectedIndex = 0;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {            
            // Closes whichever Window contains this control.
            GUIcommon.FindAncestor<Window>(this).Close();
        }
    }
}
