/*
 * Turns a ViewInfo into a client LocalViewVm and converts its grid cells. A view without a name is
 * named from the grid header text plus the given number, so number 3 yields the header followed by
 * " 3".
 */
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.GUI.LocalViews;
using Localization;

namespace Gardalor.GUI
{
	internal static class ViewInfoToLocalViewVmConverter
	{
		public static LocalViewVm Converter(ViewInfo viewInfo, int localViewNumber)
		{
			var gridCellConfigs = GridCellParametersToViewCellConfigsConverter.GetViewCellConfigs(viewInfo.GridCells);

			var viewName = string.IsNullOrEmpty(viewInfo.ViewName)
				? $"{Strings.GUI.Videowall.ConfiguratorGridHeader} {localViewNumber}"
				: viewInfo.ViewName;

			return new LocalViewVm(viewInfo.ViewInfoId, viewName, viewInfo.GridType,
				gridCellConfigs, ViewType.Client);
		}
	}
}
