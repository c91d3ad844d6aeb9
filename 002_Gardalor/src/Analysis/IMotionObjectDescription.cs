namespace Gardalor.Analysis
{
    public interface IMotionObjectDescription
    {
    }
}
