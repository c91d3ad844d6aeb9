// Stand-in for GMap.NET: map control without tile fetching.
namespace GMap.NET
{
    /// <summary>
    /// Global map settings. Tiles are never fetched, so the access mode is only kept.
    /// </summary>
    public class GMaps : Singleton<GMaps>
    {
        public AccessMode Mode { get; set; } = AccessMode.ServerAndCache;
    }
}
