using System;
using Gardalor.Scenario;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public class UserScenariosEvent : RawEvent
    {
        public UserScenariosEvent(UserScenario userScenario)
        {
            UserScenario = userScenario;
            EventTime = DateTime.UtcNow;
        }

        public UserScenario UserScenario { get; }
    }
}
