/*
 * Declares an abstract search filter that adds nothing to SearchFilterBase.
 */
namespace Gardalor.GUI
{
    abstract class SharedSearchFilterBase : SearchFilterBase
    {
    }
}
