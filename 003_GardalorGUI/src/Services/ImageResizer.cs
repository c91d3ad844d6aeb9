namespace Gardalor.Services
{
    public class ImageResizer : IImageResizer
    {
    }
}
