namespace Gardalor.GUI
{
    public abstract class VideoTransformerBase
    {
    }
}
