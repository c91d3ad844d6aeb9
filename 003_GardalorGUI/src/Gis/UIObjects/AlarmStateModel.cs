using System;

namespace Gardalor.GUI.Gis.UIObjects
{
    public class AlarmStateModel
    {
        public AlarmStateModel(Guid channelId)
        {
            ChannelId = channelId;
        }

        public Guid ChannelId { get; }

        public string AlarmName { get; set; }

        public bool IsAlarmAccepted { get; set; }

        public DateTime AlarmTimeStamp { get; set; }

        public Guid MarkerIconResourceId { get; set; }
    }
}
