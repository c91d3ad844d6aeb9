namespace Gardalor.Analysis.TrackerNS
{
    public enum CntResetPeriodType
    {
        Never,
        Day,
        Week,
        Month
    }
}
