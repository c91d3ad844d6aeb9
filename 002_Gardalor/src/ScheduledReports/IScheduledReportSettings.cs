namespace Gardalor.ScheduledReports
{
    public interface IScheduledReportSettings
    {
    }
}
