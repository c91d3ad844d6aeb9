/*
 * Codec with no settings of its own; all inherited values stay zero.
 */
namespace Gardalor.OutputSound {
	public class DynamicOutputSoundCodec : OutputSoundCodec {
		public DynamicOutputSoundCodec() {
		}
	}
}
