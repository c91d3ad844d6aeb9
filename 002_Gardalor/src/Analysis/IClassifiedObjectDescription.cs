/*
 * Extends motion object descriptions with a read-only classifier weight value.
 */
namespace Gardalor.Analysis
{
    public interface IClassifiedObjectDescription : IMotionObjectDescription
    {
        double ClassifierWeight { get; }
    }
}
