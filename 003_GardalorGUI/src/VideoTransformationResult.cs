namespace Gardalor.GUI
{
    public class VideoTransformationResult
    {
        public VideoTransformationResult(bool wasTransfromed)
        {
            WasTransfromed = wasTransfromed;
        }

        public bool WasTransfromed { get; }
    }
}
