using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
    public class EventController
    {
        private static readonly EventController Instance = new EventController();

        public static EventController GetInstance()
        {
            return Instance;
        }

        public List<EventDescription> EventDescriptions { get; } = new List<EventDescription>();
    }
}
