using System;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    /// <summary>
    /// Интервал, выбранный на шкале просмотрщика архива (местное время шкалы).
    /// </summary>
    public class VisualTimeIntervalSelectorVm : BaseViewModel, IVisualTimeIntervalSelectorVm
    {
        public DateTime IntervalStartLocalTime
        {
            get => NotifyPropertyGet(() => IntervalStartLocalTime);
            set => NotifyPropertySet(() => IntervalStartLocalTime, value);
        }

        public DateTime IntervalEndLocalTime
        {
            get => NotifyPropertyGet(() => IntervalEndLocalTime);
            set => NotifyPropertySet(() => IntervalEndLocalTime, value);
        }
    }
}
