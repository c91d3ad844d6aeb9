using System;
using System.Collections.Generic;
using Gardalor.GUI.Reports;

namespace Gardalor.GUI.ToolPanelReports
{
    public interface IReportsGetter
    {
        IEnumerable<Type> ReportTypes();

        IReport GetReport(Type reportType);
    }
}
