/*
 * Delegate for opening reports, given a plugin identifier and its report settings.
 */
using System;

namespace Gardalor.GUI.Reports
{
	public delegate void OpenReportsAction(Guid pluginId, IPluginReportSettings pluginReportSettings);
}
