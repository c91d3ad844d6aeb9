using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config
{
    public static class GridTypesHelper
    {
        // Cells of each layout, as ChannelsGridLayout builds them.
        private static readonly Dictionary<GridTypes, int> Capacities = new Dictionary<GridTypes, int>
        {
            { GridTypes.Grid1X1, 1 },
            { GridTypes.Grid2X1, 2 },
            { GridTypes.Grid3X3, 3 },
            { GridTypes.Grid4X2, 4 },
            { GridTypes.Grid5X5WithoutCenterS, 5 },
            { GridTypes.Grid1X4, 5 },
            { GridTypes.Grid5X1, 6 },
            { GridTypes.Grid3X2, 6 },
            { GridTypes.Grid6, 6 },
            { GridTypes.Grid2x4, 6 },
            { GridTypes.Grid2x3, 6 },
            { GridTypes.Grid1PlusS2PlusHo3, 7 },
            { GridTypes.Grid8X2, 8 },
            { GridTypes.Grid8X3WithoutCenterS, 8 },
            { GridTypes.Grid3X3WithoutCenterS, 9 },
            { GridTypes.Grid2S4V4, 10 },
            { GridTypes.Grid4X4WithoutCenterS, 12 },
            { GridTypes.Grid4X4WithoutCenterS2, 13 },
            { GridTypes.Grid4X4, 16 },
            { GridTypes.Grid17, 17 },
            { GridTypes.Grid4X5, 20 },
            { GridTypes.Grid4X6, 24 },
            { GridTypes.Grid5X5, 25 },
            { GridTypes.Grid5X6, 30 },
            { GridTypes.Grid6X6, 36 },
            { GridTypes.Grid6X7, 42 },
            { GridTypes.Grid7X7, 49 },
            { GridTypes.Grid7X8, 56 },
            { GridTypes.Grid8X8, 64 },
            { GridTypes.Grid9X9, 81 },
            { GridTypes.Grid10X10, 100 },
            { GridTypes.Grid10X11, 110 },
            { GridTypes.Grid12X11, 132 },
            { GridTypes.Grid10X15, 150 },
            { GridTypes.Grid12X14, 168 },
            { GridTypes.Grid13X14, 182 },
            { GridTypes.Grid14X16Strip5, 204 },
            { GridTypes.Grid14X16, 224 },
            { GridTypes.Grid15X16, 240 },
            { GridTypes.Grid16X16, 256 },
            { GridTypes.Grid16X22WithoutCenterS4, 262 }
        };

        // Layouts where some cell spans several rows or columns.
        private static readonly HashSet<GridTypes> UnequalGridTypes = new HashSet<GridTypes>
        {
            GridTypes.Grid3X3,
            GridTypes.Grid5X5WithoutCenterS,
            GridTypes.Grid1X4,
            GridTypes.Grid5X1,
            GridTypes.Grid6,
            GridTypes.Grid2x4,
            GridTypes.Grid2x3,
            GridTypes.Grid1PlusS2PlusHo3,
            GridTypes.Grid8X3WithoutCenterS,
            GridTypes.Grid2S4V4,
            GridTypes.Grid4X4WithoutCenterS,
            GridTypes.Grid4X4WithoutCenterS2,
            GridTypes.Grid17,
            GridTypes.Grid10X15,
            GridTypes.Grid14X16Strip5,
            GridTypes.Grid16X22WithoutCenterS4
        };

        public static List<GridTypes> SortedGridTypes { get; } =
            Enum.GetValues(typeof(GridTypes)).Cast<GridTypes>().Where(t => t != GridTypes.None).Distinct().ToList();

        public static List<GridTypes> GridTypesLocked { get; } = new List<GridTypes> { GridTypes.Grid1X1 };

        public static List<GridTypes> GridTypesAllowedByDefault { get; } = new List<GridTypes>
        {
            GridTypes.Grid1X1,
            GridTypes.Grid4X2,
            GridTypes.Grid3X3WithoutCenterS,
            GridTypes.Grid4X4,
            GridTypes.Grid5X5,
            GridTypes.Grid6X6
        };

        public static string ImageName(this GridTypes gridType)
        {
            var name = gridType.ToString();
            return name.StartsWith("Grid") ? name.Substring("Grid".Length) : name;
        }

        public static int TypeCapacity(this GridTypes gridType)
        {
            int capacity;
            return Capacities.TryGetValue(gridType, out capacity) ? capacity : 1;
        }

        public static bool IsEqualSizeGrid(GridTypes gridType)
        {
            return gridType != GridTypes.None && !UnequalGridTypes.Contains(gridType);
        }

        public static string TypeDescriptionShort(GridTypes gridType)
        {
            return gridType.TypeCapacity().ToString();
        }

        public static GridTypes GetGridTypeWithSuitableCapacity(int channelsCount, List<GridTypes> availableGridTypes)
        {
            if (availableGridTypes == null || availableGridTypes.Count == 0)
                return GridTypes.Grid1X1;

            var ordered = availableGridTypes.OrderBy(TypeCapacity).ToList();
            foreach (var gridType in ordered)
            {
                if (gridType.TypeCapacity() >= channelsCount)
                    return gridType;
            }

            return ordered.Last();
        }

        public static GridTypes GetGridTypeByChannelNum(int channelsCount, List<GridTypes> availableGridTypes)
        {
            var equalSize = availableGridTypes?.Where(IsEqualSizeGrid).ToList();
            return GetGridTypeWithSuitableCapacity(channelsCount, equalSize != null && equalSize.Count > 0 ? equalSize : availableGridTypes);
        }
    }
}
