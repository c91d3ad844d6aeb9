namespace Gardalor.Config
{
    public enum StreamTypes
    {
        MainStream,
        AlternativeStream
    }
}
