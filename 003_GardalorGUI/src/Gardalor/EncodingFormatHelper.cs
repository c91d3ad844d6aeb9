namespace Gardalor
{
    public static class EncodingFormatHelper
    {
        public static bool HasBFrames(FrameEncodingFormats format)
        {
            return false;
        }

        public static string GetFormatName(FrameEncodingFormats format)
        {
            switch (format)
            {
                case FrameEncodingFormats.H264_I:
                case FrameEncodingFormats.H264_P:
                    return "H.264";
                case FrameEncodingFormats.MPEG4_I:
                case FrameEncodingFormats.MPEG4_P:
                    return "MPEG-4";
                case FrameEncodingFormats.Undefined:
                    return string.Empty;
                default:
                    return format.ToString();
            }
        }
    }
}
