namespace Gardalor.RealTimeFrameProviding
{
    public class SoundDetectorData
    {
        public const int MaxValue = short.MaxValue;

        public SoundDetectorData(int level, int detectLevel)
        {
            Level = level;
            DetectLevel = detectLevel;
        }

        public int Level { get; }

        public int DetectLevel { get; }
    }
}
