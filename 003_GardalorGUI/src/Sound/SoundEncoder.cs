using System;
using System.Collections.Generic;
using Gardalor.OutputSound;
using Gardalor.RealTimeFrameProviding;
using OutputSoundCodec = Gardalor.OutputSound.OutputSoundCodec;

namespace Gardalor.Sound
{
    /// <summary>
    /// Encodes captured PCM fragments into frames of the channel's output codec, in portions of the
    /// codec's desired size (20 ms when the codec names none).
    /// </summary>
    public sealed class SoundEncoder : IDisposable
    {
        private const int DefaultPortionMs = 20;

        private readonly Func<short, byte[]> _sampleEncoder;
        private readonly Func<byte[], RawSoundFrame> _frameFactory;
        private readonly int _samplesRate;
        private readonly int _channels;
        private readonly int _bytesPerSecond;
        private readonly int _portionSize;
        private readonly List<byte> _pending = new List<byte>();
        private double _resamplePosition;

        public SoundEncoder(OutputSoundCodec codec, int bytesPerSample, Func<short, byte[]> sampleEncoder, Func<byte[], RawSoundFrame> frameFactory)
        {
            if (codec == null)
                throw new ArgumentNullException(nameof(codec));

            _sampleEncoder = sampleEncoder ?? throw new ArgumentNullException(nameof(sampleEncoder));
            _frameFactory = frameFactory ?? throw new ArgumentNullException(nameof(frameFactory));
            _samplesRate = codec.SamplesRate;
            _channels = Math.Max(1, codec.Channels);
            _bytesPerSecond = _samplesRate * bytesPerSample * _channels;
            _portionSize = codec.DesiredCompressedPortionSize > 0
                ? codec.DesiredCompressedPortionSize
                : _bytesPerSecond * DefaultPortionMs / 1000;
        }

        public int GetPortionLengthMs()
        {
            return _bytesPerSecond == 0 ? 0 : _portionSize * 1000 / _bytesPerSecond;
        }

        public RawSoundFrame[] Encode(RawPCMFrame pcmFrame)
        {
            if (pcmFrame == null)
                throw new ArgumentNullException(nameof(pcmFrame));
            if (pcmFrame.BitsPerSample != 16)
                throw new NotSupportedException($"Only 16-bit PCM is encoded, got {pcmFrame.BitsPerSample} bits.");

            var samples = ReadMonoSamples(pcmFrame);
            var step = (double)pcmFrame.SamplesPerSecond / _samplesRate;

            // Linear interpolation from the capture rate to the codec rate. The position carries over
            // between fragments so that no sample is lost or repeated at their borders.
            for (; _resamplePosition < samples.Length; _resamplePosition += step)
            {
                var index = (int)_resamplePosition;
                var fraction = _resamplePosition - index;
                var next = index + 1 < samples.Length ? samples[index + 1] : samples[index];
                var sample = (short)Math.Round(samples[index] + (next - samples[index]) * fraction);

                var encoded = _sampleEncoder(sample);
                for (var channel = 0; channel < _channels; channel++)
                    _pending.AddRange(encoded);
            }

            _resamplePosition -= samples.Length;

            var frames = new List<RawSoundFrame>();
            while (_pending.Count >= _portionSize)
            {
                var portion = _pending.GetRange(0, _portionSize).ToArray();
                _pending.RemoveRange(0, _portionSize);

                var frame = _frameFactory(portion);
                frame.TimeStamp = pcmFrame.TimeStamp;
                frames.Add(frame);
            }

            return frames.ToArray();
        }

        public void Dispose()
        {
            _pending.Clear();
        }

        private static short[] ReadMonoSamples(RawPCMFrame pcmFrame)
        {
            var channels = Math.Max(1, pcmFrame.Channels);
            var data = pcmFrame.Data;
            var count = data.Length / 2 / channels;
            var samples = new short[count];

            for (var i = 0; i < count; i++)
            {
                var sum = 0;
                for (var channel = 0; channel < channels; channel++)
                {
                    var offset = (i * channels + channel) * 2;
                    sum += (short)(data[offset] | (data[offset + 1] << 8));
                }

                samples[i] = (short)(sum / channels);
            }

            return samples;
        }
    }
}
