using System.Collections.Generic;

namespace Gardalor.Avi
{
    /// <summary>
    /// An AVI video codec. Every AVI writer can store uncompressed RGB frames, so that codec is
    /// offered for every 24- and 32-bit frame format.
    /// </summary>
    public class AviVideoCodecBase
    {
        private const string UncompressedFourCc = "DIB ";

        protected AviVideoCodecBase(string fourCc, string codecName, string codecDescription)
        {
            FourCc = fourCc;
            CodecName = codecName;
            CodecDescription = codecDescription;
        }

        public string FourCc { get; }

        public string CodecName { get; }

        public string CodecDescription { get; }

        public uint CompressionQuality { get; set; }

        public static List<AviVideoCodecBase> GetCodecList(AviVideoFormat format)
        {
            var codecs = new List<AviVideoCodecBase>();
            if (format.frameWidth > 0 && format.frameHeight > 0 && (format.frameBitCount == 24 || format.frameBitCount == 32))
            {
                codecs.Add(new AviVideoCodecBase(UncompressedFourCc, "Uncompressed", "RGB " + format.frameBitCount + " bit"));
            }

            return codecs;
        }
    }
}
