using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Action_
{
    [Serializable]
    [GardalorSerializable]
    public class TimeInterval
    {
        public DateTime TimeFrom { get; set; }

        public DateTime TimeTo { get; set; }

        public TimeInterval(DateTime timeFrom, DateTime timeTo)
        {
            TimeFrom = timeFrom;
            TimeTo = timeTo;
        }

        public bool IsIntersected(TimeInterval other)
        {
            return TimeFrom <= other.TimeTo && other.TimeFrom <= TimeTo;
        }

        public bool IsInclude(TimeInterval other)
        {
            return other != null && TimeFrom <= other.TimeFrom && other.TimeTo <= TimeTo;
        }

        public bool IsInclude(DateTime time)
        {
            return TimeFrom <= time && time <= TimeTo;
        }

        public TimeInterval GetCopy()
        {
            return new TimeInterval(TimeFrom, TimeTo);
        }

        /// <summary>
        /// This interval widened by every given interval that touches it, directly or through
        /// another touching one; intervals apart from it are left out.
        /// </summary>
        public TimeInterval Unite(IEnumerable<TimeInterval> intervals)
        {
            var united = GetCopy();
            var rest = intervals.ToList();
            bool widened;
            do
            {
                widened = false;
                foreach (var interval in rest.Where(united.IsIntersected).ToList())
                {
                    united = new TimeInterval(interval.TimeFrom < united.TimeFrom ? interval.TimeFrom : united.TimeFrom,
                        interval.TimeTo > united.TimeTo ? interval.TimeTo : united.TimeTo);
                    rest.Remove(interval);
                    widened = true;
                }
            }
            while (widened);

            return united;
        }

        /// <summary>
        /// The parts of this interval that none of the given intervals covers, in time order.
        /// </summary>
        public List<TimeInterval> Except(IEnumerable<TimeInterval> intervals)
        {
            var result = new List<TimeInterval>();
            var from = TimeFrom;
            foreach (var interval in intervals.Where(IsIntersected).OrderBy(i => i.TimeFrom))
            {
                if (interval.TimeFrom > from)
                {
                    result.Add(new TimeInterval(from, interval.TimeFrom.AddTicks(-1)));
                }

                if (interval.TimeTo >= from)
                {
                    from = interval.TimeTo == DateTime.MaxValue ? DateTime.MaxValue : interval.TimeTo.AddTicks(1);
                }
            }

            if (from <= TimeTo && from != DateTime.MaxValue)
            {
                result.Add(new TimeInterval(from, TimeTo));
            }

            return result;
        }
    }
}
