using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config
{
    public static class GridTypesHelper
    {
        public static IReadOnlyList<GridTypes> SortedGridTypes { get; } =
            Enum.GetValues(typeof(GridTypes)).Cast<GridTypes>().Where(t => t != GridTypes.None).Distinct().ToList();

        public static string ImageName(this GridTypes gridType)
        {
            var name = gridType.ToString();
            return name.StartsWith("Grid") ? name.Substring("Grid".Length) : name;
        }
    }
}
