namespace Gardalor.Services
{
    public interface IImageResizer
    {
    }
}
