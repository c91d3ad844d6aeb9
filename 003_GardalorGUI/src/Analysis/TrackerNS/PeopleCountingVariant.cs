namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// Which crossings of the counting line are counted. Both sides are counted in the standard
    /// variant; the one-sided variants count only entering or only exiting.
    /// </summary>
    public enum PeopleCountingVariant
    {
        Both = 0,
        FromOneSide = 1,
        InFromOtherSide = 2,
        STANDART = Both,
        OnlyIn = FromOneSide,
        OnlyOut = InFromOtherSide
    }
}
