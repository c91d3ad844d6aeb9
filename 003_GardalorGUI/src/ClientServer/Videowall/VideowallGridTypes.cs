using System;

namespace Gardalor.ClientServer.Videowall
{
    [Serializable]
    public enum VideowallGridTypes
    {
        Grid1X1,
        Grid1X2,
        Grid2X1,
        Grid2X2,
        Grid2X3,
        Grid3X2,
        Grid3X3,
        Grid4X4
    }
}
