/*
 * Holds a read-only record of one grid viewer: its place index, cell mode and channel, plus an
 * optional archive playback time and speed.
 */
using System;

namespace Gardalor.GUI
{
	public class GridViewerInfo
	{
		public GridViewerInfo(int placeIndex, GridCellMode mode, Guid channelId, DateTime? archivePlayTime, double? archivePlaySpeed)
		{
			PlaceIndex = placeIndex;
			Mode = mode;
			ChannelId = channelId;
			ArchivePlayTime = archivePlayTime;
			ArchivePlaySpeed = archivePlaySpeed;
		}

		public readonly int PlaceIndex;
		public readonly GridCellMode Mode;
		public readonly Guid ChannelId;
		/// <summary>
		/// Both archive values are nullable and are stored as passed, without checks.
		/// </summary>
		public readonly DateTime? ArchivePlayTime;
		public readonly double? ArchivePlaySpeed;
	}
}
