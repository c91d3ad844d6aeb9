namespace Gardalor.Analysis
{
    public class MotionObjectIndex
    {
    }
}
