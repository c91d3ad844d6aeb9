using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class DayIntervals
    {
        public static readonly DateTime StandartDay = new DateTime(2000, 1, 1);

        private readonly List<DayInterval> _intervals = new List<DayInterval>();

        public void AddInterval(DateTime fromTime, DateTime toTime, SelectedStatus status)
        {
            _intervals.Add(new DayInterval(fromTime.TimeOfDay, toTime - fromTime.Date, status));
        }

        public bool IsInside(DateTime time, SelectedStatus status)
        {
            var timeOfDay = time.TimeOfDay;
            return _intervals.Any(i => i.Status == status && i.From <= timeOfDay && timeOfDay < i.To);
        }

        public bool IsIntervalInside(DateTime fromTime, DateTime toTime, SelectedStatus status)
        {
            var covered = fromTime.TimeOfDay;
            var end = toTime - fromTime.Date;
            while (covered < end)
            {
                var reached = _intervals
                    .Where(i => i.Status == status && i.From <= covered && covered < i.To)
                    .Select(i => (TimeSpan?)i.To)
                    .Max();
                if (reached == null)
                {
                    return false;
                }
                covered = reached.Value;
            }
            return true;
        }

        [Serializable]
        private struct DayInterval
        {
            public readonly TimeSpan From;
            public readonly TimeSpan To;
            public readonly SelectedStatus Status;

            public DayInterval(TimeSpan from, TimeSpan to, SelectedStatus status)
            {
                From = from;
                To = to;
                Status = status;
            }
        }
    }
}
