using System;

namespace Gardalor.RealTimeFrameProviding
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class EventGenerationFrequencyAttribute : Attribute
    {
        public EventGenerationFrequencyMode Mode { get; }

        public EventGenerationFrequencyAttribute(EventGenerationFrequencyMode mode)
        {
            Mode = mode;
        }
    }
}
