namespace Gardalor.Analysis
{
    public abstract class MotionDetector
    {
    }
}
