namespace Gardalor.Analysis.TrackerNS
{
    public enum PeopleCountingReportPeriodDuration
    {
        Minute,
        Hour
    }
}
