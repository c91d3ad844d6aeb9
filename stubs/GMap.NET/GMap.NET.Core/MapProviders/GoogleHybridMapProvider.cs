// Stand-in for GMap.NET: map control without tile fetching.
using System;

namespace GMap.NET.MapProviders
{
    public sealed class GoogleHybridMapProvider : GMapProvider
    {
        public static readonly GoogleHybridMapProvider Instance = new GoogleHybridMapProvider();

        private static readonly Guid _id = new Guid("d5fed2c9-07b6-485f-9394-370ccfbf16bc");

        private GoogleHybridMapProvider()
        {
        }

        public override Guid Id => _id;

        public override string Name => "GoogleHybridMap";
    }
}
