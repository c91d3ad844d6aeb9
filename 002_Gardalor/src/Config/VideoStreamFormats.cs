namespace Gardalor.Config
{
    public enum VideoStreamFormats
    {
    }
}
