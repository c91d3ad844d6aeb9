// Stand-in for GMap.NET: map control without tile fetching.
namespace GMap.NET
{
    public delegate void MapZoomChanged();
}
