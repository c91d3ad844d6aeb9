using Gardalor.Sound;

namespace Gardalor
{
    public class ImageDecodingResult
    {
        private readonly byte[] _data;
        private readonly double _durationMs;

        public ImageDecodingResult(byte[] data, WaveFormat format)
        {
            _data = data ?? new byte[0];
            Format = format;
            _durationMs = format == null || format.nAvgBytesPerSec == 0 ? 0 : _data.Length * 1000.0 / format.nAvgBytesPerSec;
        }

        public WaveFormat Format { get; }

        public byte[] GetData_Raw()
        {
            return _data;
        }

        public double GetDurationMs()
        {
            return _durationMs;
        }
    }
}
