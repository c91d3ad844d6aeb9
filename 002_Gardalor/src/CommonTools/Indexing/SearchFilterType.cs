namespace CommonTools.Indexing
{
    public enum SearchFilterType
    {
        Motion,
        Human,
        Vehicle,
        VehicleSample,
        FaceFilter,
        FootPath,
        Line,
        LineCross,
        LineDetect,
        Zone,
        PositionFilter,
        Other
    }
}
