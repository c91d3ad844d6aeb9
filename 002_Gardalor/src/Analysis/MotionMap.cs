namespace Gardalor.Analysis
{
    public class MotionMap
    {
    }
}
