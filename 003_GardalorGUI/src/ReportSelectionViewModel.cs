/*
 * Turns the report types from the getter into ReportModel entries and lets the user switch among
 * them. Switching happens either through ChangeReportCommand or through SetSelectedPlugin, which
 * matches plugin reports by plugin id. Either path initializes a plugin report if needed, detaches
 * the old ReportViewModel's handlers and wraps the report in a new ReportViewModel. It then builds
 * the report at once when the report asks for auto-build. The _disableChange flag keeps the
 * command inert while SetSelectedPlugin is assigning CurrentReportModel.
 */
using Gardalor.GUI.Reports;
using Gardalor.GUI.ToolPanelReports;
using GUISDK.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Gardalor.GUI
{
	/// <summary> Выбор отчета </summary>
	internal sealed class ReportSelectionViewModel : BaseViewModel
	{
		#region Закрытые поля

		private readonly IReportsGetter _reportsGetter;
		private readonly IPluginClientToolSet _pluginClientToolSet;
		private readonly IFullScreenController _reportFullScreenController;
		private ICommand _changeReportCommand;
		/// <summary>
		/// True only between the two assignments in SetSelectedPlugin; while it is set,
		/// ChangeReportCommandExecuted returns without doing anything.
		/// </summary>
		private bool _disableChange;

		#endregion Закрытые поля

		#region Конструктор

		public ReportSelectionViewModel(IReportsGetter reportsGetter, IPluginClientToolSet pluginClientToolSet, IFullScreenController reportFullScreenController)
		{
			if (reportsGetter == null)
				throw new ArgumentNullException(nameof(reportsGetter));
			if (pluginClientToolSet == null)
				throw new ArgumentNullException(nameof(pluginClientToolSet));

			_reportsGetter						= reportsGetter;
			_pluginClientToolSet				= pluginClientToolSet;
			// Unlike the other two arguments this one is not checked for null and is handed on
			// as-is to each report's Initialize.
			_reportFullScreenController			= reportFullScreenController;
			Reports								= new List<ReportModel>();

			// Models keep the getter's order of report types, so the first type becomes the
			// initial CurrentReportModel.
			foreach (ReportModel reportModel in _reportsGetter.ReportTypes().Select(ModelBuilder.Build))
				Reports.Add(reportModel);

			// With no report types CurrentReportModel is never assigned here.
			if (Reports.Count > 0)
				CurrentReportModel = Reports.First();
		}

		#endregion Конструктор

		#region Публичные свойства

		/// <summary> Список отчетов </summary>
		public List<ReportModel> Reports
		{
			get { return NotifyPropertyGet(() => Reports); }
			set { NotifyPropertySet(() => Reports, value); }
		}

		/// <summary> Текущий отчет </summary>
		public ReportModel CurrentReportModel
		{
			get { return NotifyPropertyGet(() => CurrentReportModel); }
			set { NotifyPropertySet(() => CurrentReportModel, value); }
		}

		/// <summary> Команда смены текущего отчета </summary>
		public ICommand ChangeReportCommand
		{
			get
			{
				// Created on first access and reused afterwards.
				return _changeReportCommand ?? (_changeReportCommand = new RelayCommand(ChangeReportCommandExecuted));
			}
		}

		public ReportViewModel CurrentReport
		{
			get { return NotifyPropertyGet(() => CurrentReport); }
			set { NotifyPropertySet(() => CurrentReport, value); }
		}

		#endregion Публичные свойства

		#region Публичные методы

		public void SetSelectedPlugin(Guid pluginId, IPluginReportSettings pluginReportSettings)
		{
			MethodTimeMeter.Start("ChangeReport");

			// The loop does not stop at a match, so if several reports carry the same plugin id
			// each is switched to in turn and the last one stays current; an exception only skips
			// that report.
			foreach (ReportModel reportModel in Reports)
			{
				try
				{
					IReport report = _reportsGetter.GetReport(reportModel.ReportType);
					if (!(report is IPluginReport pluginReport))
						continue;

					if (pluginReport.PluginId != pluginId)
						continue;

					// Runs on every call, even for an already initialized report, so the passed
					// settings replace earlier ones.
					pluginReport.Initialize(_pluginClientToolSet, pluginReportSettings, _reportFullScreenController);
					pluginReport.Initialized = true;
					_disableChange = true;

					CurrentReport?.DetachEventHandlers();
					CurrentReport = new ReportViewModel(report);
					CurrentReportModel = reportModel;
					_disableChange = false;

					if (report.IsAutoBuildReportAtStartup)
						report.BuildReport();
				}
				catch (Exception exception)
				{
					ExceptionHandler.HandleException(exception, "SetSelectedPlugin");
				}
			}
		}

		#endregion Публичные методы

		#region Закрытые методы

		private void ChangeReportCommandExecuted(object obj)
		{
			if (_disableChange)
				return;

			ReportModel reportModel = (ReportModel)obj;
			// A null parameter leaves the current report unchanged.
			if (reportModel == null)
				return;

			try
			{
				IReport report = _reportsGetter.GetReport(reportModel.ReportType);
				// Non-plugin reports are ignored here, and CurrentReport stays as it was.
				if (!(report is IPluginReport pluginReport))
					return;

				if (!pluginReport.Initialized)
				{
					// A report already set up by SetSelectedPlugin keeps its settings; otherwise
					// the first selection uses empty settings.
					pluginReport.Initialize(_pluginClientToolSet, PluginReportSettings.Empty, _reportFullScreenController);
					pluginReport.Initialized = true;
				}

				CurrentReport?.DetachEventHandlers();
				CurrentReport = new ReportViewModel(report);
				if (report.IsAutoBuildReportAtStartup)
					report.BuildReport();
			}
			catch (Exception exception)
			{
				ExceptionHandler.HandleException(exception, "Could not create an instance of the report: " + reportModel.Localization);
			}
		}

		#endregion Закрытые методы
	}
}
