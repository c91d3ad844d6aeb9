namespace Gardalor.NewArchive
{
    public enum FragmentTypes
    {
        Normal,
        Thinning,
        ExtraThinning,
        MotionDetection,
        Archive,
        TimeFragment = Archive,
        RegularRecords = Normal,
        ReducedRecords = Thinning,
        ExtraReducedRecords = ExtraThinning,
        Motion = MotionDetection
    }
}
