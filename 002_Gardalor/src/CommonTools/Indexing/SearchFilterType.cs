namespace CommonTools.Indexing
{
    public enum SearchFilterType
    {
        Motion,
        Human,
        Vehicle,
        VehicleSample,
        FaceFilter,
        LineCross,
        PositionFilter,
        Other,
        FootPath = PositionFilter,
        Zone = PositionFilter,
        Line = LineCross,
        LineDetect = LineCross
    }
}
