/*
 * Yields a grid place index when asked, rather than a fixed value.
 */
namespace Gardalor.GUI
{
    public interface IPlaceFinder
    {
        int GetPlaceIndex();
    }
}
