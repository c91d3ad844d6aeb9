namespace Gardalor.Archiving
{
    public enum ArchiveDbDataComparisonTypes
    {
        Smaller,
        SmallerOrEqual,
        Equal,
        BiggerOrEqual,
        Bigger,
        NotEqual,
        Like,
        InRangeInclusive,
        Containing,
        BitwiseAnd,
        In,
        NotIn,
        MoreOrEqual = BiggerOrEqual,
        LessOrEqual = SmallerOrEqual
    }
}
