/*
 * Builds one view cell config per grid cell parameter, in input order, keyed by cell index and set
 * to archive or realtime mode according to IsArchive.
 */
using Gardalor.ClientServer.RemoteClientControl;

using System.Collections.Generic;

namespace Gardalor.GUI
{
	using Gardalor.GUI.LocalViews;

	internal class GridCellParametersToViewCellConfigsConverter
	{
		public static List<ViewCellConfig> GetViewCellConfigs(List<GridCellParameters> gridCells)
		{
			var viewCellConfigs = new List<ViewCellConfig>();

			// A null list throws here; an empty one gives an empty result.
			foreach (var gridCellParameterse in gridCells)
			{
				// Each cell gets a fresh default channel config.
				var gridCellConfig = new GridCellConfig
					               {
									   ChannelConfig = new GUIChannelConfig(),
						               ChannelGuid = gridCellParameterse.ChannelId,
						               Mode = gridCellParameterse.IsArchive ? GridCellMode.Archive : GridCellMode.Realtime
					               };

				var viewCellConfig = new ViewCellConfig(gridCellParameterse.CellIndex, gridCellConfig);

				viewCellConfigs.Add(viewCellConfig);
			}

			return viewCellConfigs;
		}
	}
}
