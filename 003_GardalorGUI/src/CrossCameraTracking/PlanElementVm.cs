/*
 * Holds one channel's time span and image; RepString shows it as, for example, "Hall:
 * 10:00:05-10:00:12" in local time.
 */
using System;
using System.Windows.Media;

namespace Gardalor.GUI.CrossCameraTracking
{
	public class PlanElementVm
	{
		public DateTime StartTime { get; set; }
		public DateTime EndTime { get; set; } 
		public Guid ChannelId { get; set; }
		public string ChannelName { get; set; }
		public ImageSource Image { get; set; }
		public string RepString => $"{ChannelName}: {StartTime.ToLocalTime():HH:mm:ss}-{EndTime.ToLocalTime():HH:mm:ss}";
	}
}
