namespace Gardalor
{
    public enum McPixelFormats
    {
        Rgb24,
        Yuv420P
    }
}
