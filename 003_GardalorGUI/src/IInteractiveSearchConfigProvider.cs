/*
 * Returns the current interactive motion-objects search config.
 */
namespace Gardalor.GUI
{
    public interface IInteractiveSearchConfigProvider
    {
        MotionObjectsSearchConfig GetInteractiveSearchConfig();
    }
}
