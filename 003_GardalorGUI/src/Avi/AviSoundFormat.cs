namespace Gardalor.Avi
{
    /// <summary>
    /// Формат звука PCM в файле AVI.
    /// </summary>
    public class AviSoundFormat
    {
        public AviSoundFormat(int channels, int samplesPerSecond, int bitsPerSample)
        {
            Channels = channels;
            SamplesPerSecond = samplesPerSecond;
            BitsPerSample = bitsPerSample;
        }

        public int Channels { get; }

        public int SamplesPerSecond { get; }

        public int BitsPerSample { get; }

        public int BlockAlign => Channels * BitsPerSample / 8;

        public int AverageBytesPerSecond => SamplesPerSecond * BlockAlign;
    }
}
