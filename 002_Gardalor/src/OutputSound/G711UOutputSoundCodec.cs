/*
 * G.711 µ-law output settings. Without arguments the sample rate is 8000 and the other values stay
 * zero.
 */
namespace Gardalor.OutputSound {
	public class G711UOutputSoundCodec : OutputSoundCodec {

		public G711UOutputSoundCodec(){
			_samplesRate = 8000;
		}

		public G711UOutputSoundCodec(int samplesRate, int desiredCompressedPortionSize = 0) {
			_samplesRate = samplesRate;
			_desiredCompressedPortionSize = desiredCompressedPortionSize;
		}
	}
}
