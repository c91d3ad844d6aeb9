/*
 * Exposes the export command to the settings view and turns its execution into a ShowExportView
 * event, which the report handles by opening the export dialog.
 */
using System;
using System.Windows.Input;

namespace Gardalor.GUI.Archive.Report.Settings
{
    internal sealed class SettingsViewModel
    {
        public event EventHandler ShowExportView;

        public SettingsViewModel()
        {
            ExportCommand = new RelayCommand(OnExportCommand);
        }

        public ICommand ExportCommand { get; }

        private void OnExportCommand(object obj)
        {
            OnNeedShowExportView();
        }

        private void OnNeedShowExportView()
        {
            ShowExportView?.Invoke(this, EventArgs.Empty);
        }
    }
}
