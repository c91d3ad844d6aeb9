using System;
using Gardalor.GUI.Gis.UIObjects;

namespace Gardalor.Gis.States
{
    public class AlarmStateEvent : EventArgs
    {
        public Guid ChannelId { get; set; }

        public AlarmStateModel AlarmState { get; set; }
    }
}
