using System;
using Gardalor.ClientServer.Videowall;

namespace Gardalor.GUI.Videowall
{
    internal static class VideowallGridTypesExtensions
    {
        // The names read rows by columns: Grid2X3 is two rows of three monitors.
        public static VideowallGridTypeEx ToVideowallGridTypeEx(this VideowallGridTypes gridType)
        {
            var size = gridType.ToString().Substring("Grid".Length).Split('X');
            return new VideowallGridTypeEx(Int32.Parse(size[0]), Int32.Parse(size[1]));
        }
    }
}
