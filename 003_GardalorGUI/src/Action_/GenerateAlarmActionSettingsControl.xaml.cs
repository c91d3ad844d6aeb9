/*
 * WPF settings control registered for GenerateAlarmAction; when the archive-cell lag text box
 * loses focus while empty, its text is set back to "0".
 */
namespace Gardalor.GUI.Action_
{
    using System.Windows;
    using Gardalor.Action_;
    
    [RegisterSettingsControl(typeof(GenerateAlarmAction))]
    public partial class GenerateAlarmActionSettingsControl
    {
        public GenerateAlarmActionSettingsControl()
        {
            this.InitializeComponent();
        }

        private void OnVideoLagOnAlarmMonitorTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Only null or empty text is reset; whitespace or non-numeric text is left as typed.
            if (string.IsNullOrEmpty(this.ArchiveCellLagOnAlarmMonitorSecTextBox.Text))
            {
                this.ArchiveCellLagOnAlarmMonitorSecTextBox.Text = "0";
            }
        }
    }
}
