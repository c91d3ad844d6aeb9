namespace Gardalor.Frames.Sound
{
    public class SoundQueue : DataQueue<FrameRef>
    {
        public SoundQueue(int maxSize)
            : base(maxSize)
        {
            DesiredSize = maxSize;
        }

        public int DesiredSize { get; set; }

        public bool HasData => Count > 0;
    }
}
