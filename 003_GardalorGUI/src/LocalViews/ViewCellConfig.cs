/*
 * Serializable pair of a cell's position index in a grid and the GridCellConfig shown in that
 * cell. Both values are plain settable fields with no validation.
 */
using System;

namespace Gardalor.GUI.LocalViews
{
	[Serializable]
	[GardalorSerializable]
	public class ViewCellConfig
	{
		private int _cellPositionInGrid;
		private GridCellConfig _cellConfig;

		public ViewCellConfig( int cellPositionInGrid, GridCellConfig cellConfig )
		{
			_cellPositionInGrid = cellPositionInGrid;
			_cellConfig = cellConfig;
		}

		public int CellPositionInGrid
		{
			get
			{
				return _cellPositionInGrid;
			}

			set
			{
				_cellPositionInGrid = value;
			}
		}

		public GridCellConfig CellConfig
		{
			get
			{
				return _cellConfig;
			}

			set
			{
				_cellConfig = value;
			}
		}
	}
}
