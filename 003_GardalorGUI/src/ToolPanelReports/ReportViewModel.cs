using System;
using System.Windows.Input;
using Gardalor.GUI.Reports;
using GUISDK.Helpers;

namespace Gardalor.GUI.ToolPanelReports
{
    public sealed class ReportViewModel : BaseViewModel
    {
        private readonly IReport _report;
        private ICommand _buildReportCommand;
        private ICommand _cancelReportCommand;

        public ReportViewModel(IReport report)
        {
            _report = report ?? throw new ArgumentNullException(nameof(report));
            _report.SuccesCompleted += ReportOnSuccesCompleted;
            _report.ExeptionOccured += ReportOnExeptionOccured;
        }

        public object SettingsControl => _report.GetSettingsControl();

        public object PresentationControl => _report.GetPresentationControl();

        public string ButtonReportText => _report.ButtonReportText;

        public bool IsReportContentScrollDisabled => _report.IsReportContentScrollDisabled;

        public bool IsReportUpdating
        {
            get { return NotifyPropertyGet(() => IsReportUpdating); }
            private set { NotifyPropertySet(() => IsReportUpdating, value); }
        }

        public string ErrorText
        {
            get { return NotifyPropertyGet(() => ErrorText); }
            private set { NotifyPropertySet(() => ErrorText, value); }
        }

        public ICommand BuildReportCommand => _buildReportCommand ?? (_buildReportCommand = new RelayCommand(o => BuildReport()));

        public ICommand CancelReportCommand => _cancelReportCommand ?? (_cancelReportCommand = new RelayCommand(o => CancelReport()));

        public void DetachEventHandlers()
        {
            _report.SuccesCompleted -= ReportOnSuccesCompleted;
            _report.ExeptionOccured -= ReportOnExeptionOccured;
        }

        private void BuildReport()
        {
            ErrorText = null;
            IsReportUpdating = true;
            _report.BuildReport();
        }

        private void CancelReport()
        {
            _report.CancelReportBuilding();
            IsReportUpdating = false;
        }

        private void ReportOnSuccesCompleted()
        {
            IsReportUpdating = false;
        }

        private void ReportOnExeptionOccured(string message)
        {
            IsReportUpdating = false;
            ErrorText = message;
        }
    }
}
