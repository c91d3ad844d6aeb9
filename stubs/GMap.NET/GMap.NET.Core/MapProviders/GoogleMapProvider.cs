// Stand-in for GMap.NET: map control without tile fetching.
using System;

namespace GMap.NET.MapProviders
{
    public sealed class GoogleMapProvider : GMapProvider
    {
        public static readonly GoogleMapProvider Instance = new GoogleMapProvider();

        private static readonly Guid _id = new Guid("ccfa84c0-9eca-43e7-8fd8-86e5b5a1483c");

        private GoogleMapProvider()
        {
        }

        public override Guid Id => _id;

        public override string Name => "GoogleMap";
    }
}
