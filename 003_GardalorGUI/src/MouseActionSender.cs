/*
 * Runs a background thread that turns mouse offsets from a MouseActionProvider into a position
 * across the videowall. For each pass it raises OnSetMouse with the point local to the monitor
 * under that position, that monitor, and whether it is remote. The constructor seeds the videowall
 * position from the current cursor shifted by the control monitor's top-left corner, then starts
 * the thread. Dispose clears the position calculator and sets the stop flag, and the loop ends on
 * seeing either.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Gardalor.ClientServer.Videowall;
using Gardalor.GUI.Videowall;
using Gardalor.Util;


#pragma warning disable 67
namespace Gardalor.GUI
{
    internal class MouseActionSender:IDisposable
    {
        public event SetMouse OnSetMouse;
        private volatile bool _terminate;
        private readonly List<VideowallMonitorVm> _monitors;
        private readonly MouseActionProvider _mouseActionProvider;
        private VideowallPositionCalculator _positionCalculator;
        public MouseActionSender(IVideowallMouseController videowallMouseController, List<VideowallMonitorVm> monitors)
        {
            _monitors = monitors;
            Guid controlMonitorIdInfo = VideowallConfig.ReadControlMonitorIdFromFile();
            // First throws when no monitor has the id read from file, so construction fails
            // without a control monitor.
            var controlClient = _monitors.First(x => x.MonitorId == controlMonitorIdInfo);
            _mouseActionProvider = new MouseActionProvider(videowallMouseController);
            _positionCalculator = new VideowallPositionCalculator(videowallMouseController, _monitors) { ControlClient = controlClient };

            Point point;
            MouseActionsNativeMethods.GetCursorPos(out point);
            // Example: a control monitor at Left 1920, Top 0 with the cursor at (100, 50) gives a
            // videowall position of (2020, 50).
            _positionCalculator.VideowallPosition = new Point
            {
                X = controlClient.Location.Left + point.X,
                Y = controlClient.Location.Top + point.Y
            };
            ThreadUtils.StartThread(MouseActionExecutorFunc, "MouseActionSender");
        }

        public void Dispose()
        {
            _positionCalculator = null;
            _terminate = true;
        }

        private void MouseActionExecutorFunc()
        {
            try
            {
                var isMouseOnRemoteMonitor = false;
                while (!_terminate)
                {
                    // The remote flag from the previous pass is handed back to GetOffset; it
                    // starts as false.
                    Point offset = _mouseActionProvider.GetOffset(isMouseOnRemoteMonitor);
                    // An empty offset skips the whole pass and the loop polls the provider again
                    // straight away.
                    if (offset != Point.Empty)
                    {
                        // Read into a local because Dispose can null the field from the caller's
                        // thread between the check and the calls below.
                        var positionCalculator = _positionCalculator;
                        if (positionCalculator == null) break;
                        positionCalculator.CalculateVideowallPosition(offset.X, offset.Y);
                        Point local = positionCalculator.GetLocalPositionOnMonitor();
                        VideowallMonitorVm remoteClient = positionCalculator.FindFitMonitor();
                        isMouseOnRemoteMonitor = positionCalculator.IsMouseOnRemoteMonitor();
                        RaiseMouseSet(local.X, local.Y, remoteClient, isMouseOnRemoteMonitor);

                        // Only after a pass that lands on a local monitor is the provider
                        // reinitialised and the loop paused for 30 ms.
                        if (!isMouseOnRemoteMonitor)
                        {
                            _mouseActionProvider.Reinit();
                            Thread.Sleep(30);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Ошибка в процессе обработки команд мыши");
            }

        }

        private void RaiseMouseSet(int x, int y, VideowallMonitorVm client, bool isMouseOnRemoteMonitor)
        {
            var handler = OnSetMouse;
            if (handler != null) handler(x, y, client, isMouseOnRemoteMonitor);
        }
    }
}
