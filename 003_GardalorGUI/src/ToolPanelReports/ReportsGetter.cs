using System;
using System.Collections.Generic;
using Gardalor.GUI.Reports;

namespace Gardalor.GUI.ToolPanelReports
{
    internal sealed class ReportsGetter : IReportsGetter, IDisposable
    {
        private readonly List<Type> _reportTypes = new List<Type>();
        private readonly Dictionary<Type, Func<IReport>> _factories = new Dictionary<Type, Func<IReport>>();
        private readonly Dictionary<Type, IReport> _reports = new Dictionary<Type, IReport>();

        public void Add<TReport>(Func<TReport> factory) where TReport : IReport
        {
            if (factory == null)
                throw new ArgumentNullException(nameof(factory));

            if (!_factories.ContainsKey(typeof(TReport)))
                _reportTypes.Add(typeof(TReport));
            _factories[typeof(TReport)] = () => factory();
        }

        public IEnumerable<Type> ReportTypes()
        {
            return _reportTypes;
        }

        public IReport GetReport(Type reportType)
        {
            if (reportType == null)
                throw new ArgumentNullException(nameof(reportType));

            if (_reports.TryGetValue(reportType, out var report))
                return report;

            if (!_factories.TryGetValue(reportType, out var factory))
                throw new ArgumentException($"{reportType.FullName} is not a known report.", nameof(reportType));

            report = factory();
            _reports.Add(reportType, report);
            return report;
        }

        public void Dispose()
        {
            foreach (var report in _reports.Values)
                report.Dispose();
            _reports.Clear();
        }
    }
}
