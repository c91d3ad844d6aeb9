/*
 * Code-behind of the settings view; it only loads the XAML holding the channel tree.
 */
using System.Windows.Controls;
using Gardalor.GUI.Archive.Report.ArchiveInfo;

namespace Gardalor.GUI.Archive.Report.Settings
{
	public partial class SettingsView : UserControl
	{
		public SettingsView()
		{
			InitializeComponent();
		}
	}
}
