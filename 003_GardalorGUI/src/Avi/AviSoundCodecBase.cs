using System.Collections.Generic;

namespace Gardalor.Avi
{
    /// <summary>
    /// An AVI sound codec. PCM is stored by every AVI writer and has no quality setting.
    /// </summary>
    public class AviSoundCodecBase
    {
        private const ushort PcmFormatTag = 1;

        protected AviSoundCodecBase(ushort formatTag, string codecName, bool supportsQuality, uint compressionMaxQuality)
        {
            FormatTag = formatTag;
            CodecName = codecName;
            SupportsQuality = supportsQuality;
            CompressionMaxQuality = compressionMaxQuality;
        }

        public ushort FormatTag { get; }

        public string CodecName { get; }

        public bool SupportsQuality { get; }

        public uint CompressionMaxQuality { get; }

        public uint CompressionQuality { get; set; }

        public static List<AviSoundCodecBase> GetCodecList()
        {
            return new List<AviSoundCodecBase> { new AviSoundCodecBase(PcmFormatTag, "PCM", false, 0) };
        }
    }
}
