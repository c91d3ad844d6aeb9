using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;

namespace Gardalor.Archiving
{
    public class TimeSolver : ITimeSolver
    {
        private List<SecPlan> _plans = new List<SecPlan>();

        public void Initialize(List<SecPlan> plans)
        {
            _plans = plans ?? new List<SecPlan>();
        }

        public Dictionary<Guid, DateTime> UseGlobalTime(List<Tuple<Guid, DateTime>> channelTimes)
        {
            var result = new Dictionary<Guid, DateTime>();
            foreach (var channelTime in channelTimes)
            {
                var channels = new HashSet<Guid> { channelTime.Item1 };
                foreach (var plan in _plans.Where(p => p.Cameras.Any(c => c.channel_id == channelTime.Item1)))
                    channels.UnionWith(plan.Cameras.Select(c => c.channel_id));

                foreach (var channel in channels)
                {
                    DateTime time;
                    if (!result.TryGetValue(channel, out time) || channelTime.Item2 < time)
                        result[channel] = channelTime.Item2;
                }
            }

            return result;
        }
    }
}
