using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Config;

namespace Gardalor.GUI.Videowall
{
    /// <summary>
    /// Технический итерфейс для обеспечения манипуляций со структурой GridInfo
    /// </summary>
    internal interface IVideowallLocalGridManipulator
    {
        /// <summary>
        /// Позволяет получить локальную копию MonitorInfo, с гарантированной созданной структурой GridInfo
        /// </summary>
        MonitorInfo GetMonitorInfo();

        /// <summary>
        /// Позволяет получить локальную копию внутреннего содержимого структуры GridInfo из локальной копии MonitorInfo, 
        /// без привязки к внешней структуре
        /// </summary>
        GridInfo GetGridInfo();

        /// <summary>
        /// Changes the grid type of the monitor layout being edited. Going by the getters above,
        /// this acts on the local MonitorInfo copy, not the outside structure that ApplyMonitorInfo
        /// deals with.
        /// </summary>
        void ChangeGridType(GridTypes newGridType);

        /// <summary>
        /// Позволяет получить ссылку на структуру MonitorInfo 
        /// </summary>
        void ApplyMonitorInfo(MonitorInfo monitorInfo);
    }
}
