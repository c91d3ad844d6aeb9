namespace Gardalor.Analysis.TrackerNS
{
    public enum AlertType
    {
        Line,
        Zone,
        Polygon,
        PeopleCounting
    }
}
