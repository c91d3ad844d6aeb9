namespace Gardalor.Archiving
{
    public enum FrameSearchDirection
    {
        Near,
        Greater,
        Less
    }
}
