using System;

namespace Gardalor.Config
{
    [Serializable]
    public enum GridTypes
    {
        None,
        Grid1X1,
        G_1X1 = Grid1X1,
        Grid2X1,
        Grid1X4,
        Grid5X1,
        Grid3X2,
        Grid2x3,
        Grid6,
        Grid4X2,
        Grid2x4,
        Grid8X2,
        Grid3X3,
        Grid3X3WithoutCenterS,
        Grid1PlusS2PlusHo3,
        Grid2S4V4,
        Grid4X4WithoutCenterS,
        Grid4X4WithoutCenterS2,
        Grid4X4,
        Grid17,
        Grid8X3WithoutCenterS,
        Grid5X5WithoutCenterS,
        Grid4X5,
        Grid4X6,
        Grid5X5,
        Grid5X6,
        Grid6X6,
        Grid6X7,
        Grid7X7,
        Grid7X8,
        Grid8X8,
        Grid9X9,
        Grid10X10,
        Grid10X11,
        Grid12X11,
        Grid10X15,
        Grid12X14,
        Grid13X14,
        Grid14X16Strip5,
        Grid14X16,
        Grid15X16,
        Grid16X16,
        Grid16X22WithoutCenterS4
    }
}
