using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Action_
{
    [Serializable]
    [GardalorSerializable]
    public class TimeInterval
    {
        public DateTime TimeFrom { get; }

        public DateTime TimeTo { get; }

        public TimeInterval(DateTime timeFrom, DateTime timeTo)
        {
            TimeFrom = timeFrom;
            TimeTo = timeTo;
        }

        public bool IsIntersected(TimeInterval other)
        {
            return TimeFrom <= other.TimeTo && other.TimeFrom <= TimeTo;
        }

        public TimeInterval Unite(List<TimeInterval> intervals)
        {
            return new TimeInterval(intervals.Select(i => i.TimeFrom).Concat(new[] { TimeFrom }).Min(),
                intervals.Select(i => i.TimeTo).Concat(new[] { TimeTo }).Max());
        }
    }
}
