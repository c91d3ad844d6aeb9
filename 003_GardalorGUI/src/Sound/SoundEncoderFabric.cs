using System;
using Gardalor.OutputSound;
using Gardalor.RealTimeFrameProviding;
using OutputSoundCodec = Gardalor.OutputSound.OutputSoundCodec;

namespace Gardalor.Sound
{
    /// <summary>
    /// Builds the encoder for a channel's output codec: G.711 A-law and mu-law, and 8- or 16-bit PCM.
    /// Codecs it cannot encode (AAC, G.726, IMA ADPCM, or a codec not yet known) give null.
    /// </summary>
    public sealed class SoundEncoderFabric
    {
        public SoundEncoder CreateFrom(OutputSoundCodec codec)
        {
            switch (codec)
            {
                case G711AOutputSoundCodec _:
                    return new SoundEncoder(codec, 1, s => new[] { G711.LinearToALaw(s) }, bytes => new RawG711AFrame(bytes));
                case G711UOutputSoundCodec _:
                    return new SoundEncoder(codec, 1, s => new[] { G711.LinearToMuLaw(s) }, bytes => new RawG711UFrame(bytes));
                case PCMOutputSoundCodec pcm when pcm.BitsPerSample == 16:
                    return new SoundEncoder(codec, 2, s => new[] { (byte)s, (byte)(s >> 8) },
                        bytes => new RawPCMFrame(bytes, pcm.SamplesRate, 16, Math.Max(1, pcm.Channels)));
                case PCMOutputSoundCodec pcm when pcm.BitsPerSample == 8:
                    return new SoundEncoder(codec, 1, s => new[] { (byte)((s >> 8) + 128) },
                        bytes => new RawPCMFrame(bytes, pcm.SamplesRate, 8, Math.Max(1, pcm.Channels)));
                default:
                    return null;
            }
        }
    }
}
