namespace Gardalor.DecodingSystem
{
    public enum DecodedFrameStatus
    {
        Decoded,
        NotDecoded
    }
}
