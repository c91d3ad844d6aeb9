namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// How often the people counters return to zero.
    /// </summary>
    public class CntResetPeriod
    {
        public CntResetPeriod()
        {
        }

        public CntResetPeriod(CntResetPeriodType type)
        {
            RPType = type;
        }

        public CntResetPeriodType RPType { get; set; }

        public string Name
        {
            get
            {
                switch (RPType)
                {
                    case CntResetPeriodType.Day:
                        return "Every day";
                    case CntResetPeriodType.Week:
                        return "Every week";
                    case CntResetPeriodType.Month:
                        return "Every month";
                    default:
                        return "Never";
                }
            }
        }
    }
}
