using System;
using Gardalor.Config;

namespace Gardalor.GUI
{
    /// <summary>
    /// One channel's guard schedule for a day, as the workplace settings edit it.
    /// </summary>
    public class GuardScheduleItemVm
    {
        public GuardScheduleItemVm(Guid channelId, string channelName, DayIntervals intervals)
        {
            ChannelId = channelId;
            ChannelName = channelName;
            Intervals = intervals ?? new DayIntervals();
        }

        public Guid ChannelId { get; }

        public string ChannelName { get; }

        public DayIntervals Intervals { get; set; }
    }
}
