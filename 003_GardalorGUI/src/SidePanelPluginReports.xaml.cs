/*
 * Hosts the report selection as a closeable side panel. The constructor creates a full-screen
 * controller over FullScreenContainer and gives it to the ReportSelectionViewModel, which becomes
 * the DataContext and passes the controller to plugin reports. Closing or any visibility change
 * first hides a report shown full screen. Closing is refused while the current report is still
 * updating.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Gardalor.GUI.Reports;
using GUISDK;
using Gardalor.GUI.ToolPanelReports;
using GUISDK.Controls;

namespace Gardalor.GUI
{
	/// <summary> Боковая панель отчетов (включая отчеты плагинов) </summary>
	public partial class SidePanelPluginReports : ICloseableContent
	{
		#region Закрытые поля

		private readonly ReportSelectionViewModel		_reportSelectionVm;
		private readonly FullScreenController		reportFullScreenController;

		#endregion Закрытые поля

		#region Публичные события

		public event Action Closed;

		#endregion Публичные события

		#region Конструктор

		/// <summary> Конструктор </summary>
		/// <param name="reportsGetter">Класс для получения экземпляра отчета несколько раз</param>
		/// <param name="pluginClientToolSet">Интерфейс, предоставляющий основной функционал для плагинов</param>
		public SidePanelPluginReports(IReportsGetter reportsGetter, IPluginClientToolSet pluginClientToolSet)
		{
			if (reportsGetter == null)
				throw new ArgumentNullException(nameof(reportsGetter));
			if (pluginClientToolSet == null)
				throw new ArgumentNullException(nameof(pluginClientToolSet));

			// Must run before the controller is built, since FullScreenContainer comes from the
			// XAML loaded here.
			InitializeComponent();

			reportFullScreenController = new FullScreenController(FullScreenContainer, true);
			_reportSelectionVm = new ReportSelectionViewModel(reportsGetter, pluginClientToolSet, reportFullScreenController);

			DataContext = _reportSelectionVm;

			IsVisibleChanged += OnIsVisibleChanged;
		}

		#endregion Конструктор

		#region Публичные методы

		public void SetSelectedPlugin(Guid pluginId, IPluginReportSettings pluginReportSettings)
		{
			_reportSelectionVm?.SetSelectedPlugin(pluginId, pluginReportSettings);
		}

		#endregion Публичные методы

		#region Реализация интерфейса ICloseableContent

		/// <summary> Реализация метода интерфейса </summary>
		public void Dispose()
		{
			// Drops every Closed subscriber and stops the loading indicator; the view model is
			// left as it is.
			Closed = null;
			LoadingIndicator.Stop();
		}

		/// <summary> Реализация метода интерфейса </summary>
		public bool TryClose()
		{
			MethodTimeMeter.Start("CloseReports");

			if (reportFullScreenController.PresentedUiElement != null)
				reportFullScreenController.Hide();

			// With no report selected the panel may always close.
			if (_reportSelectionVm.CurrentReport == null)
				return true;

			// Returns false, so the panel stays open, while the current report is updating.
			return !_reportSelectionVm.CurrentReport.IsReportUpdating;
		}

		#endregion Реализация интерфейса ICloseableContent

		#region Закрытые методы

		private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			// Fires on both showing and hiding, so a full-screen report never survives a
			// visibility change.
			if (reportFullScreenController.PresentedUiElement != null)
				reportFullScreenController.Hide();
		}
		
		#endregion Закрытые методы
	}
}
