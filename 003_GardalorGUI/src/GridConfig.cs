/*
 * Stores one map from cell index to GridCellConfig for each grid type, plus the grid type in use.
 * Most methods act on the current gridType through GetCellConfigs, which creates missing maps on
 * demand. Changing GridType therefore switches which map is edited, and the cells of other grid
 * types are kept untouched.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Gardalor.Config;
using static Localization.Strings;

namespace Gardalor.GUI
{
	//пороттестсессия
	[Serializable]
	[GardalorSerializable]
	public class GridConfig
	{
		[Obsolete("не используется с 22.12.2014", false)]
		public Dictionary<GridTypes, Dictionary<int, Guid>> GridsChannels;
		[OptionalField]
		private Dictionary<GridTypes, Dictionary<int, GridCellConfig>> _gridCellConfigs;
		private GridTypes gridType = GridTypes.Grid2x3;

		public GridTypes GridType
		{
			get { return gridType; }
			set { gridType = value; }
		}

		/// <summary>
		/// Unlike GetCellConfigs, this never creates anything; it returns null when no map is
		/// stored for gType.
		/// </summary>
		public Dictionary<int, GridCellConfig> GetCellConfigsForCurrentGrid(GridTypes gType)
		{
			if (_gridCellConfigs == null)
			{
				return null;
			}
			Dictionary<int, GridCellConfig> result;
			_gridCellConfigs.TryGetValue(gType, out result);
			return result;
		}

		/// <summary>
		/// A read can change state here, because it adds an empty map for a grid type seen for the
		/// first time.
		/// </summary>
		public Dictionary<int, GridCellConfig> GetCellConfigs(GridTypes gType)
		{
			if (_gridCellConfigs == null)
			{
				_gridCellConfigs = new Dictionary<GridTypes, Dictionary<int, GridCellConfig>>();
			}
			Dictionary<int, GridCellConfig> result;
			if (!_gridCellConfigs.TryGetValue(gType, out result))
			{
				result = new Dictionary<int, GridCellConfig>();
				_gridCellConfigs.Add(gType, result);
			}
			return result;
		}

		public GridCellConfig TryGetCellConfig(int placeIndex)
		{
			GridCellConfig result;
			if (!GetCellConfigs(gridType).TryGetValue(placeIndex, out result))
			{
				return null;
			}
			return result;
		}

		public bool RemoveCellConfig(int placeIndex)
		{
			return GetCellConfigs(gridType).Remove(placeIndex);
		}

		/// <summary>
		/// An existing cell keeps its play and channel settings and only has its channel id
		/// replaced; a new cell gets a fresh channel config.
		/// </summary>
		public GridCellConfig ModifyOrCreateCellConfig(int placeIndex, Guid channelId)
		{
			var cellConfigs = GetCellConfigs(gridType);
			GridCellConfig cellConfig;
			if (!cellConfigs.TryGetValue(placeIndex, out cellConfig))
			{
				cellConfig = new GridCellConfig{ChannelConfig = new GUIChannelConfig()};
				cellConfigs.Add(placeIndex, cellConfig);
			}
			cellConfig.ChannelGuid = channelId;
			return cellConfig;
		}


		public GridCellConfig InsertCellConfig(int placeIndex, GridCellConfig cellConfig)
		{
			if (cellConfig == null)
			{
				throw new ArgumentNullException("cellConfig");
			}
			var cellConfigs = GetCellConfigs(gridType);
			// A copy is stored and that copy is returned, so later edits to the returned object
			// reach the stored cell.
			var copy = cellConfig.ToRealCopy();
			cellConfigs[placeIndex] = copy;
			return copy;
		}

		/// <summary>
		/// Missing cells move as well. For example, with {1: A} and no cell 3, ExchangeCells(1, 3)
		/// leaves {3: A} and removes index 1.
		/// </summary>
		public void ExchangeCells(int firstCellIndex, int secondCellIndex)
		{
			var cellConfigs = GetCellConfigs(gridType);
			GridCellConfig first;
			cellConfigs.TryGetValue(firstCellIndex, out first);
			GridCellConfig second;
			cellConfigs.TryGetValue(secondCellIndex, out second);
			if (second != null)
			{
				cellConfigs[firstCellIndex] = second;
			}
			else
			{
				cellConfigs.Remove(firstCellIndex);
			}
			if (first != null)
			{
				cellConfigs[secondCellIndex] = first;
			}
			else
			{
				cellConfigs.Remove(secondCellIndex);
			}
		}

		public List<GridViewerInfo> GetViewersInfo()
		{
			return GetViewersInfo(gridType);
		}

		public List<GridViewerInfo> GetViewersInfo(GridTypes gType)
		{
			var result = new List<GridViewerInfo>();
			foreach (var cellPair in GetCellConfigs(gType))
			{
				var viewNumber = cellPair.Key;
				var cellConfig = cellPair.Value;
				// This relies on ArchivePlayParams being non-null, which GridCellConfig ensures
				// both when it is created and when it is loaded.
				var info = new GridViewerInfo(viewNumber, cellConfig.Mode, cellConfig.ChannelGuid, cellConfig.ArchivePlayParams.PlayTime, cellConfig.ArchivePlayParams.PlaySpeed);
				result.Add(info);
			}
			return result;
		}
	}
}
