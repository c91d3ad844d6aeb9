using System;

namespace Gardalor.RealTimeFrameProviding
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class EventGeneratesAlarmByDefaultAttribute : Attribute
    {
    }
}
