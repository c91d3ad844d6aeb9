// Stand-in for the analytics events of the maker's shared library: the rating scores the client reports.
namespace Common
{
    public enum AnalyticEvent
    {
        Score1,
        Score2,
        Score3,
        Score4,
        Score5
    }
}
