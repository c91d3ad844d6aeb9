using System;
using System.Reflection;
using Gardalor.GUI.Reports;
using Localization;

namespace Gardalor.GUI.ToolPanelReports
{
    internal static class ModelBuilder
    {
        public static ReportModel Build(Type reportType)
        {
            if (reportType == null)
                throw new ArgumentNullException(nameof(reportType));

            var attribute = reportType.GetCustomAttribute<ReportLocalizedNameAttribute>();
            var localization = attribute == null
                ? reportType.Name
                : LocalizationManager.Instance.Translate(attribute.LocalizationKey);
            return new ReportModel(reportType, localization);
        }
    }
}
