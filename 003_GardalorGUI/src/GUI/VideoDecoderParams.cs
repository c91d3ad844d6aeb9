using Gardalor.Config;

namespace Gardalor.GUI
{
    public class VideoDecoderParams
    {
        public VideoDecoderParams(StreamTypes streamType, VideoStreamFormats format, bool disableH264GpuDecoding)
        {
            StreamType = streamType;
            Format = format;
            DisableH264GpuDecoding = disableH264GpuDecoding;
        }

        public StreamTypes StreamType { get; }

        public VideoStreamFormats Format { get; }

        public bool DisableH264GpuDecoding { get; }
    }
}
