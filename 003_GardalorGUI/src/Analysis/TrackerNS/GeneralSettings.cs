using System;

namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// Tracker settings shared by the channels: when and how often the people counters reset.
    /// </summary>
    public class GeneralSettings
    {
        public GeneralSettings()
        {
            ZeroCountingTime = DateTime.Today;
            CountingPeriod = new CntResetPeriod(CntResetPeriodType.Never);
        }

        public DateTime ZeroCountingTime { get; set; }

        public CntResetPeriod CountingPeriod { get; set; }
    }
}
