/*
 * Holds one direction flag, which only the constructor sets; the class does not derive from
 * EventArgs.
 */
namespace Gardalor.GUI;

internal class LastEventTimeSelectedEventArgs
{
    public LastEventTimeSelectedEventArgs(bool isBackwardDirection)
    {
        IsBackwardDirection = isBackwardDirection;
    }

    public bool IsBackwardDirection { get; private set; }
}
