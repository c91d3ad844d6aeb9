/*
 * Defines a serializable event DTO that carries a channel id, raw event, category and initiator,
 * and passes a fixed type name to EventDtoBase.
 */
using System;
using Gardalor.Events.Dto;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.VideoAnalyticsServer
{
    [Serializable]
    [GardalorSerializable]
    public class VideoAnalyticsServerEvent : EventDtoBase
    {
        public Guid ChannelId { get; set; }
        public RawEvent RawEvent { get; set; }
        public EventCategories EventCategory { get; set; }
        public EventInitiator EventInitiator { get; set; }

        public VideoAnalyticsServerEvent() : base("VideoAnalyticsServerEvent")
        {
        }
    }
}
