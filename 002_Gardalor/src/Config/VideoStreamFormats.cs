namespace Gardalor.Config
{
    public enum VideoStreamFormats
    {
        Unknown,
        H264
    }
}
