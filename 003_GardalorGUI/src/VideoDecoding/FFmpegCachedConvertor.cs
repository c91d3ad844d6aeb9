// Stand-in for the outside FFmpeg pixel format converter. It converts nothing: no video transformer
// in this build asks for a pixel format other than the decoded one.
using System;

namespace Gardalor.VideoDecoding
{
    public class FFmpegCachedConvertor : IDisposable
    {
        public FFmpegCachedConvertor(bool useCache)
        {
        }

        public void ConvertTo420(IntPtr source, Int32Size sourceSize, McPixelFormats sourceFormat, IntPtr destination, Int32Size destinationSize, McPixelFormats destinationFormat)
        {
            throw new NotSupportedException("pixel format conversion is not part of this build");
        }

        public void Dispose()
        {
        }
    }
}
