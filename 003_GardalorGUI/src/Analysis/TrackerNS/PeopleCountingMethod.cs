namespace Gardalor.Analysis.TrackerNS
{
    public enum PeopleCountingMethod
    {
        Tracking,
        OpticalFlow
    }
}
