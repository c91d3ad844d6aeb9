/*
 * Keeps a snapshot taken at the start of a drag: a tick count plus start and end times, set
 * together by KeepDateTime and read-only to other code.
 */
using System;

namespace Gardalor.GUI
{
	internal sealed class DateTimeDeltaHolder
	{
		public long StartDragTicks
		{
			get;
			private set;
		}

		public DateTime StartDateTime
		{
			get;
			private set;
		}

		public DateTime EndDateTime
		{
			get;
			private set;
		}

		public void KeepDateTime(long startDragTicks, DateTime startDateTime, DateTime endDateTime)
		{
			this.StartDragTicks = startDragTicks;
			this.StartDateTime = startDateTime;
			this.EndDateTime = endDateTime;
		}
	}
}
