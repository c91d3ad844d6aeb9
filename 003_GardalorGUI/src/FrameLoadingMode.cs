namespace Gardalor.GUI
{
    public enum FrameLoadingMode
    {
        Default
    }
}
