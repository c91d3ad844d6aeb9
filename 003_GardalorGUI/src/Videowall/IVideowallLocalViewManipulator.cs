/*
 * Gets the local monitor info and view info, changes the local view, and applies monitor info.
 */
using Gardalor.ClientServer.RemoteClientControl;

namespace Gardalor.GUI.Videowall
{
    internal interface IVideowallLocalViewManipulator
    {
        MonitorInfo GetMonitorInfo();
        ViewInfo GetViewInfo();

        void ChangeLocalView(ViewInfo viewInfo);

        void ApplyMonitorInfo(MonitorInfo monitorInfo);
    }
}
