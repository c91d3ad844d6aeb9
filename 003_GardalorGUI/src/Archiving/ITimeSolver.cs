using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.Archiving
{
    public interface ITimeSolver
    {
        void Initialize(List<SecPlan> plans);

        Dictionary<Guid, DateTime> UseGlobalTime(List<Tuple<Guid, DateTime>> channelTimes);
    }
}
