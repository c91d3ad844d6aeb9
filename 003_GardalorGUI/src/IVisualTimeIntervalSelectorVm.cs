using System;

namespace Gardalor.GUI
{
    public interface IVisualTimeIntervalSelectorVm
    {
        DateTime IntervalStartLocalTime { get; set; }

        DateTime IntervalEndLocalTime { get; set; }
    }
}
