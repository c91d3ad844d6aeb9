namespace Gardalor.RealTimeFrameProviding
{
    public class RawFrameWrapper
    {
        public RawFrameWrapper(RawFrame frame)
        {
            Frame = frame;
        }

        public RawFrame Frame { get; }

        public System.DateTime TimeStamp => Frame.TimeStamp;

        public FrameEncodingFormats EncodingFormat => Frame.EncodingFormat;
    }
}
