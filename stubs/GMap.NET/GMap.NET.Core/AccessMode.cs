// Stand-in for GMap.NET: map control without tile fetching.
namespace GMap.NET
{
    public enum AccessMode
    {
        ServerAndCache
    }
}
