/*
 * Callback signature carrying one grid place index, used by viewer selection and double-click
 * events.
 */
namespace Gardalor.GUI
{
    public delegate void GridPlaceEventHandler(int placeIndex);
}
