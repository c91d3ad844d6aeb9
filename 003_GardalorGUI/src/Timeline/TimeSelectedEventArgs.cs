/*
 * Carries the UTC time newly selected on the timeline to event handlers.
 */
using System;

namespace Gardalor.GUI.Timeline
{
	public class TimeSelectedEventArgs : EventArgs
	{
		public TimeSelectedEventArgs(DateTime newSelectedUtcTime)
		{
			NewSelectedUtcTime = newSelectedUtcTime;
		}
		public DateTime NewSelectedUtcTime { get; }
	}
}
