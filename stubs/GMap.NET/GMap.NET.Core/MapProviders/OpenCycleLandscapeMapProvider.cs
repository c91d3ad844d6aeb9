// Stand-in for GMap.NET: map control without tile fetching.
using System;

namespace GMap.NET.MapProviders
{
    public sealed class OpenCycleLandscapeMapProvider : GMapProvider
    {
        public static readonly OpenCycleLandscapeMapProvider Instance = new OpenCycleLandscapeMapProvider();

        private static readonly Guid _id = new Guid("71e2674e-9b87-41b7-ab02-731bc319ec8c");

        private OpenCycleLandscapeMapProvider()
        {
        }

        public override Guid Id => _id;

        public override string Name => "OpenCycleLandscapeMap";
    }
}
