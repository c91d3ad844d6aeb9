using System;
using GUISDK.Helpers;

namespace GUISDK.Controls.DateTimeSelector
{
    public class TimeSelectorWithScalesVm : BaseViewModel, IDisposable
    {
        public event Action SelectedTimeIntervalChanged;

        public TimeSelectorWithScalesVm()
        {
            var now = DateTime.Now;
            SetTime(now.AddHours(-1), now);
        }

        public DateTime StartDateTimeLocal
        {
            get { return NotifyPropertyGet(() => StartDateTimeLocal); }
            set
            {
                NotifyPropertySet(() => StartDateTimeLocal, value);
                SelectedTimeIntervalChanged?.Invoke();
            }
        }

        public DateTime EndDateTimeLocal
        {
            get { return NotifyPropertyGet(() => EndDateTimeLocal); }
            set
            {
                NotifyPropertySet(() => EndDateTimeLocal, value);
                SelectedTimeIntervalChanged?.Invoke();
            }
        }

        public void SetTime(DateTime startDateTimeLocal, DateTime endDateTimeLocal)
        {
            StartDateTimeLocal = startDateTimeLocal;
            EndDateTimeLocal = endDateTimeLocal;
        }

        public void Dispose()
        {
            SelectedTimeIntervalChanged = null;
        }
    }
}
