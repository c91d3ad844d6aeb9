/*
 * Holds AAC output settings: bitrate, sample rate, channel count and desired portion size. Bits
 * per sample is never set and stays zero.
 */
namespace Gardalor.OutputSound {
	public class AACOutputSoundCodec : OutputSoundCodec {
    
		private readonly int _bitrate;

		public int Bitrate {
			get { return _bitrate; }
		}

		public AACOutputSoundCodec (int bitrate, int samplesRate, int channels,
		                            int desiredCompressedPortionSize = 0) {
			_bitrate = bitrate;
			_samplesRate = samplesRate;
			_channels = channels;
			_desiredCompressedPortionSize = desiredCompressedPortionSize;
		}
	
	}
}
