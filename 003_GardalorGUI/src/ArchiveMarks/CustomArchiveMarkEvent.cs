/*
 * Data record for one archive mark on the marks screen: its channel, names, author, category,
 * priority, event id and UTC time.
 */
using System;
using Gardalor.Archiving;

namespace Gardalor.GUI.ArchiveMarks
{
	public class CustomArchiveMarkEvent
	{
		public Guid ChannelId { get; set; }
		public string ChannelName { get; set; }
		public string MarkName { get; set; }
		public string MarkInfo { get; set; }
		public string Username { get; set; }
		public ArchiveMarkCategory Category { get; set; }
		public ArchiveMarkPriority Priority { get; set; }
		public Guid EventGuid { get; set; }
		public DateTime MarkUtcTime { get; set; }
	}
}
