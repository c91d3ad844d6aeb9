using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.ClientServer.Videowall;
using Gardalor.GUI.Videowall;
using Localization;

namespace Gardalor.GUI.GardalorClient
{
    public partial class ClientWindow : IVideowallLocalViewManipulator
    {
        internal IConnectedMonitorsManager ConnectedMonitorsManager { get; set; }

        MonitorInfo IVideowallLocalViewManipulator.GetMonitorInfo()
        {
            return Content.Dispatcher.Invoke(() => _gridsController.GetCurrentMonitorInfo());
        }

        ViewInfo IVideowallLocalViewManipulator.GetViewInfo()
        {
            return Content.Dispatcher.Invoke(() => _gridsController.GetCurrentViewInfo());
        }

        void IVideowallLocalViewManipulator.ChangeLocalView(ViewInfo viewInfo)
        {
            Content.Dispatcher.BeginInvoke(new Action(() => _gridsController.SetMonitoringViewInfo(viewInfo)));
        }

        void IVideowallLocalViewManipulator.ApplyMonitorInfo(MonitorInfo monitorInfo)
        {
            Content.Dispatcher.BeginInvoke(new Action(() => _gridsController.ApplyMonitorInfo(monitorInfo)));
        }

        private void OpenVideowallController()
        {
            _toolPanel.Close();
            var left = new VideowallControllerLeft(_gridsController, GetAllowedChannels(), RootSecObject);
            var gridVm = new VideowallGridVm();
            var bottom = new VideowallControllerBottom { DataContext = gridVm };
            var watcher = new LocalViewInfoWatcher(this, ConnectedMonitorsManager);
            var monitors = new List<VideowallMonitor>();
            VideowallMonitor selectedMonitor = null;

            Action updateMonitors = () => Content.Dispatcher.BeginInvoke(new Action(() =>
            {
                monitors = ConnectedMonitorsManager.GetConnectedMonitors();
                gridVm.SetMonitors(monitors.Select(monitor => new VideowallMonitorVm { MonitorId = monitor.MonitorId, ComputerId = monitor.MonitorId }));
            }));
            bottom.ListBox1.SelectionChanged += (sender, args) =>
            {
                var monitorId = (bottom.ListBox1.SelectedItem as VideowallMonitorVm)?.MonitorId;
                selectedMonitor = monitors.FirstOrDefault(monitor => monitor.MonitorId == monitorId);
                left.NotifyMonitorChanged(selectedMonitor?.NullableMonitorInfo);
            };
            ((INotifyPropertyChanged)left.DataContext).PropertyChanged += (sender, args) =>
            {
                var viewId = (left.DataContext as Videowall.Controller.VideowallControllerLeftPanelVm)?.SelectedView?.Id;
                var viewInfo = selectedMonitor?.NullableMonitorInfo?.ViewInfos.FirstOrDefault(view => view.ViewInfoId == viewId);
                if (viewInfo == null)
                    return;
                _gridsController.SetView(viewInfo);
                watcher.SetViewInfo(selectedMonitor.MonitorId, viewInfo);
            };

            ConnectedMonitorsManager.MonitorsConfigChanged += updateMonitors;
            updateMonitors();
            watcher.Start();
            AttachLPanelContent(new LPanelContent(Strings.GUI.Videowall.Controller, left, () =>
            {
                ConnectedMonitorsManager.MonitorsConfigChanged -= updateMonitors;
                watcher.Dispose();
            }, bottom));
        }
    }
}
