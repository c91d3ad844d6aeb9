/*
 * Callback for selection moving beyond the grid's places; the flag is true when it went past the
 * last one.
 */
namespace Gardalor.GUI
{
    public delegate void GridSelectionIndexExceededEventHandler(bool exceededLastPlace);
}
