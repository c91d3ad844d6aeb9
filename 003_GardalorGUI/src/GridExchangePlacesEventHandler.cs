/*
 * Callback signature reporting that the viewers at two grid places were swapped.
 */
namespace Gardalor.GUI
{
    public delegate void GridExchangePlacesEventHandler(int firstPlaceIndex, int secondPlaceIndex);
}
