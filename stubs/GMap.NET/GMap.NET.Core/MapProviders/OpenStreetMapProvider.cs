// Stand-in for GMap.NET: map control without tile fetching.
using System;

namespace GMap.NET.MapProviders
{
    public sealed class OpenStreetMapProvider : GMapProvider
    {
        public static readonly OpenStreetMapProvider Instance = new OpenStreetMapProvider();

        private static readonly Guid _id = new Guid("69b6242f-5c7c-48c6-be52-a3d9ab039a3d");

        private OpenStreetMapProvider()
        {
        }

        public override Guid Id => _id;

        public override string Name => "OpenStreetMap";
    }
}
