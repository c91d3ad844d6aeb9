namespace Gardalor.Archiving
{
    public enum FramePartLinkType
    {
        Object,
        Skip
    }
}
