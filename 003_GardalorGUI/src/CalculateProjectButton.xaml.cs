/*
 * Code-behind for a button that becomes visible only when SettingsManager.IsMacroscopServer and
 * Russian localization both hold; pressing it reports usage and opens a calculator web page.
 */
using System.Net.Http;
using System.Windows;
using Localization;

namespace Gardalor.GUI
{
	public partial class CalculateProjectButton
	{
		public CalculateProjectButton()
		{
			InitializeComponent();
			if (SettingsManager.IsMacroscopServer && LocalizationManager.Instance.IsRussian)
				Visibility = Visibility.Visible;
		}

		private void CalculateProj_OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Usage is reported before the browser launch, so it is counted even if Process.Start
			// throws.
			MetricsHelper.ReportUsage("CalculateProject");
			System.Diagnostics.Process.Start(
				"http://vendor.example/online-calc-project.html?utm_source=demo&utm_content=demo&utm_campaign=calc_project");
		}
	}
}
