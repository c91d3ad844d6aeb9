using System;

namespace Gardalor.GUI
{
    /// <summary>
    /// Оповещение клиенту на мониторе обзора об открытии канала в его сетке.
    /// </summary>
    [Serializable]
    [GardalorSerializable]
    public class InterClientEventOpenChannelInObservedMonitor : InterprocessEventBase
    {
        public GridCellConfig CellConfig;
        public int MonitorNumber;

        public InterClientEventOpenChannelInObservedMonitor(GridCellConfig cellConfig, int monitorNumber)
        {
            CellConfig = cellConfig;
            MonitorNumber = monitorNumber;
        }
    }
}
