using System;

namespace Gardalor.GUI.ToolPanelReports
{
    public sealed class ReportModel
    {
        public ReportModel(Type reportType, string localization)
        {
            ReportType = reportType;
            Localization = localization;
        }

        public Type ReportType { get; }

        public string Localization { get; }

        public override string ToString()
        {
            return Localization;
        }
    }
}
