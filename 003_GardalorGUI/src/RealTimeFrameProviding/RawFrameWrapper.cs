namespace Gardalor.RealTimeFrameProviding
{
    public class RawFrameWrapper
    {
        public RawFrameWrapper(RawFrame frame)
        {
            Frame = frame;
        }

        public RawFrame Frame { get; }

        public FrameEncodingFormats EncodingFormat => Frame.EncodingFormat;
    }
}
