using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.ClientServer.Videowall;
using Gardalor.Config;
using Gardalor.GUI.Videowall;
using Xunit;

namespace Gardalor.Tests
{
    public class VideowallViewsTests
    {
        private class LocalView : IVideowallLocalViewManipulator
        {
            public volatile ViewInfo Current;

            public MonitorInfo GetMonitorInfo() { return new MonitorInfo { ViewInfos = new List<ViewInfo> { Current } }; }

            public ViewInfo GetViewInfo() { return Current; }

            public void ChangeLocalView(ViewInfo viewInfo) { Current = viewInfo; }

            public void ApplyMonitorInfo(MonitorInfo monitorInfo) { }
        }

        private class Monitors : IConnectedMonitorsManager
        {
#pragma warning disable 67
            public event Action MonitorsConfigChanged;
#pragma warning restore 67
            public readonly List<VideowallMonitor> Connected = new List<VideowallMonitor>();
            public readonly List<Tuple<Guid, ViewInfo>> Sent = new List<Tuple<Guid, ViewInfo>>();

            public List<VideowallMonitor> GetConnectedMonitors() { return Connected; }

            public void SetViewInfoOnConnectedMonitor(Guid monitorId, ViewInfo viewInfo)
            {
                lock (Sent)
                    Sent.Add(Tuple.Create(monitorId, viewInfo));
            }

            public void ShowVideowallNumberAtMonitors(VideowallConfig videowallConfig) { }

            public void Dispose() { }
        }

        private static ViewInfo View(Guid id, params Guid[] channels)
        {
            var view = new ViewInfo { ViewInfoId = id, ViewName = "wall", GridType = GridTypes.Grid4X2 };
            for (var i = 0; i < channels.Length; i++)
                view.GridCells.Add(new GridCellParameters { CellIndex = i, ChannelId = channels[i] });
            return view;
        }

        private static int WaitForSent(Monitors monitors, int count)
        {
            for (var i = 0; i < 60; i++)
            {
                lock (monitors.Sent)
                {
                    if (monitors.Sent.Count >= count)
                        return monitors.Sent.Count;
                }
                Thread.Sleep(50);
            }
            lock (monitors.Sent)
                return monitors.Sent.Count;
        }

        [Fact]
        public void LocallyEditedViewIsPushedToTheRemoteMonitorWhenItChanges()
        {
            var monitorId = Guid.NewGuid();
            var viewId = Guid.NewGuid();
            var channel = Guid.NewGuid();
            var local = new LocalView { Current = View(viewId, channel) };
            var monitors = new Monitors();
            monitors.Connected.Add(new VideowallMonitor { MonitorId = monitorId, NullableMonitorInfo = new MonitorInfo() });
            var detected = new List<ViewInfo>();

            using (var watcher = new LocalViewInfoWatcher(local, monitors))
            {
                watcher.NewerViewInfoDetected += view => { lock (detected) detected.Add(view); };
                watcher.SetViewInfo(monitorId, null);
                watcher.Start();

                Assert.Equal(1, WaitForSent(monitors, 1));
                Assert.Equal(monitorId, monitors.Sent[0].Item1);
                Assert.Same(local.Current, monitors.Sent[0].Item2);

                Thread.Sleep(1300);
                Assert.Equal(1, WaitForSent(monitors, 1));

                local.ChangeLocalView(View(viewId, channel, Guid.NewGuid()));
                Assert.Equal(2, WaitForSent(monitors, 2));
                lock (detected)
                    Assert.Equal(2, detected.Count);
            }
        }
}
}
