namespace Gardalor
{
    public interface IMjpegCreator
    {
    }
}
