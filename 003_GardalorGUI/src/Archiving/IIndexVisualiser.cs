using Gardalor.Analysis;
namespace Gardalor.Archiving
{
    public interface IIndexVisualiser
    {
        IndexObjectColors GetObjectColors(MotionObjectIndex index, double colorDistance);
    }
}
