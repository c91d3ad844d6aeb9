/*
 * Lists four Proportion values, Horisontal, Vertical, Square and Any, numbered 0 to 3.
 */
namespace Gardalor.GUI
{
    public enum Proportion
    {
        Horisontal,
        Vertical,
        Square,
        Any
    }
}
