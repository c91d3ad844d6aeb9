/*
 * Disposable monitor manager that returns the connected videowall monitors, sets a view on a
 * monitor by its Guid, and shows videowall numbers for a given configuration. It raises an event
 * when the monitor configuration changes.
 */
using System;
using System.Collections.Generic;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.ClientServer.Videowall;

namespace Gardalor.GUI.Videowall
{
    internal interface IConnectedMonitorsManager : IDisposable
    {
        event Action MonitorsConfigChanged;

        List<VideowallMonitor> GetConnectedMonitors();

        void SetViewInfoOnConnectedMonitor(Guid monitorId, ViewInfo viewInfo);

        void ShowVideowallNumberAtMonitors(VideowallConfig videowallConfig);
    }
}
