using System.Windows;
using Gardalor.Gis;

namespace Gardalor.GUI.Gis.GMapAdapter
{
    public interface IPositionService
    {
        WorldPoint CalculateWorldPosition(Point localPoint);

        Point CalculateLocalPoint(WorldPoint worldPoint);
    }
}
