// Stand-in for GMap.NET: map control without tile fetching.
using System;

namespace GMap.NET.MapProviders
{
    public sealed class OpenCycleMapProvider : GMapProvider
    {
        public static readonly OpenCycleMapProvider Instance = new OpenCycleMapProvider();

        private static readonly Guid _id = new Guid("97351e1e-0eef-46e7-b8e5-cc0f2c1ec4b1");

        private OpenCycleMapProvider()
        {
        }

        public override Guid Id => _id;

        public override string Name => "OpenCycleMap";
    }
}
