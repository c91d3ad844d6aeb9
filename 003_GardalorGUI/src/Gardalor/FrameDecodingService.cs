using Gardalor.Frames.Sound;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Sound;

namespace Gardalor
{
    public class FrameDecodingService : IFrameDecodingService
    {
        public IDecodingFrameProcessor GetDecodingFrameProcessor(bool useGpu)
        {
            return new SoundFrameDecoder();
        }

        public SoundEncoderFabric CreateSoundEncoderFabric()
        {
            return new SoundEncoderFabric();
        }

        private class SoundFrameDecoder : IDecodingFrameProcessor
        {
            public ImageDecodingResult DecodeSoundFrame(FrameRef frameRef)
            {
                var frame = frameRef?.FrameWrapper?.Frame as RawSoundFrame;
                if (frame?.Data == null)
                {
                    return new ImageDecodingResult(null, null);
                }

                var data = frame.Data;
                byte[] pcm;
                switch (frame.EncodingFormat)
                {
                    case FrameEncodingFormats.PCM:
                        pcm = new byte[data.Length];
                        System.Array.Copy(data.Data, data.Offset, pcm, 0, data.Length);
                        return new ImageDecodingResult(pcm, CreateFormat(frame, frame.BitsPerSample));
                    case FrameEncodingFormats.G711A:
                    case FrameEncodingFormats.G711U:
                        var isALaw = frame.EncodingFormat == FrameEncodingFormats.G711A;
                        pcm = new byte[data.Length * 2];
                        for (var i = 0; i < data.Length; i++)
                        {
                            var encoded = data.Data[data.Offset + i];
                            var sample = isALaw ? DecodeALaw(encoded) : DecodeMuLaw(encoded);
                            pcm[2 * i] = (byte)sample;
                            pcm[2 * i + 1] = (byte)(sample >> 8);
                        }
                        return new ImageDecodingResult(pcm, CreateFormat(frame, 16));
                    default:
                        return new ImageDecodingResult(null, null);
                }
            }

            public void Dispose()
            {
            }

            private static WaveFormat CreateFormat(RawSoundFrame frame, int bitsPerSample)
            {
                var channels = frame.Channels > 0 ? frame.Channels : 1;
                var blockAlign = channels * bitsPerSample / 8;
                return new WaveFormat
                {
                    nChannels = (ushort)channels,
                    nSamplesPerSec = frame.SamplesPerSecond,
                    wBitsPerSample = (short)bitsPerSample,
                    nBlockAlign = (ushort)blockAlign,
                    nAvgBytesPerSec = (uint)(frame.SamplesPerSecond * blockAlign)
                };
            }

            private static short DecodeALaw(byte encoded)
            {
                encoded ^= 0x55;
                var exponent = (encoded & 0x70) >> 4;
                var mantissa = encoded & 0x0F;
                var magnitude = exponent == 0 ? (mantissa << 4) + 8 : ((mantissa << 4) + 0x108) << (exponent - 1);
                return (short)((encoded & 0x80) != 0 ? magnitude : -magnitude);
            }

            private static short DecodeMuLaw(byte encoded)
            {
                encoded = (byte)~encoded;
                var exponent = (encoded & 0x70) >> 4;
                var mantissa = encoded & 0x0F;
                var magnitude = (((mantissa << 3) + 0x84) << exponent) - 0x84;
                return (short)((encoded & 0x80) != 0 ? -magnitude : magnitude);
            }
        }
    }
}
