/*
 * Sound frame whose encoding format is always MPEGAudio, built either empty or from a referenced
 * byte buffer.
 */
using System;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    public class RawMPEGAudioFrame : RawSoundFrame
    {
        public RawMPEGAudioFrame()
        {
        }

        public RawMPEGAudioFrame(IReferencedBytes refBytes)
        {
            // Data is the frame's own copy that CreateReusableArray returns.
            Data = refBytes.CreateReusableArray();
        }

        public override FrameEncodingFormats EncodingFormat
        {
            get { return FrameEncodingFormats.MPEGAudio; }
        }

        /// <summary>
        /// The same 4096 for every frame, so it is static and needs no instance.
        /// </summary>
        public static int Granularity()
        {
            return 4096;
        }
    }
}
