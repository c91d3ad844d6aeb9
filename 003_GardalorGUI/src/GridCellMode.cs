/*
 * Modes a grid cell can show; Live is an alias of Realtime, sharing value 0.
 */
using System;

namespace Gardalor.GUI
{
    [Serializable]
    [GardalorSerializable]
    public enum GridCellMode
    {
        Realtime,

        Live = Realtime,

        Archive,

        DeviceArchive,

        None
    }
}
