using System;

namespace Gardalor.RealTimeFrameProviding
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class EventFieldOptionsAttribute : Attribute
    {
        public int Order { get; }

        public bool IsIndexable { get; }

        public EventFieldOptionsAttribute(int order, bool isIndexable)
        {
            Order = order;
            IsIndexable = isIndexable;
        }
    }
}
