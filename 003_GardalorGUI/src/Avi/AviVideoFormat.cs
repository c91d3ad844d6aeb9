namespace Gardalor.Avi
{
    public struct AviVideoFormat
    {
        public int frameWidth;
        public int frameHeight;
        public int frameBitCount;
    }
}
