/*
 * Polls the cursor on a background thread every 150 ms and keeps a videowall position. Each poll
 * wraps the cursor into the current monitor's width and height, then shifts it by that monitor's
 * top-left corner. The constructor picks the control monitor whose id is read from the
 * configuration file, falling back to the monitor with an empty id. It records the starting point
 * the same way and then starts the thread. Dispose only sets the stop flag, so the loop ends after
 * its current sleep.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Videowall;
using Gardalor.Config;
using Gardalor.GUI.Videowall;
using Gardalor.Util;
using GUISDK.Helpers;
using Point = System.Drawing.Point;
using Log = Gardalor.Logger;


#pragma warning disable 67
namespace Gardalor.GUI
{

    
    internal class MousePositionGetter:IDisposable
    {
        public event Action MonitorChangedToExternal;
        public event Action MonitorChangedToLocal;
        private int _x;
        private int _y;
        private Point _currentPoint;
        private readonly Point _startPoint;
        private Point _pointOnScreen = new Point();
        private Point _videowallPosition;
        private readonly VideowallMonitorVm _controlMonitorVm;
        private VideowallMonitorVm _currentMonitorVm;
        private volatile bool _terminate;
        private readonly List<VideowallMonitorVm> _monitors;
        private bool _isCurrentMonitorLocal = true;

        public MousePositionGetter(string serverUrl, AuthInfo authInfo, User user, VideowallMonitorVm currentMonitorVm, List<VideowallMonitorVm> monitors)
        {
            _monitors = monitors;
            Guid controlMonitorIdInfo = VideowallConfig.ReadControlMonitorIdFromFile();
            // If neither lookup matches, the field is null and the following lines throw.
            _controlMonitorVm = _monitors.FirstOrDefault(x => x.MonitorId == controlMonitorIdInfo) ?? _monitors.FirstOrDefault(x => x.MonitorId == Guid.Empty);
            _currentMonitorVm = _controlMonitorVm;

            // The readonly field can take the out argument here because assignment is allowed
            // inside the constructor.
            MouseActionsNativeMethods.GetCursorPos(out _startPoint);
            _startPoint = NormalizePosition(_startPoint, _controlMonitorVm.Location);
            _videowallPosition = new Point
            {
                X = _controlMonitorVm.Location.Left + _startPoint.X,
                Y = _controlMonitorVm.Location.Top + _startPoint.Y,
            };

            ThreadUtils.StartThread(MousePositionGetterFunc, "MousePositionGetter");
        }

        public void Dispose()
        {
            _terminate = true;
        }


        /// <summary>
        /// Wraps each coordinate into [0, Width) and [0, Height) by repeated adding or subtracting,
        /// like a modulo that also handles negatives. Example: with width 1920, X = -100 becomes
        /// 1820 and X = 4000 becomes 160.
        /// </summary>
        private Point NormalizePosition(Point point, Rectangle monitorLocation)
        {
            while (point.X < 0)
            {
                point.X = point.X + monitorLocation.Width;
            }
            while (point.X >= monitorLocation.Width)
            {
                point.X = point.X - monitorLocation.Width;
            }
            while (point.Y < 0)
            {
                point.Y = point.Y + monitorLocation.Height;
            }
            while (point.Y >= monitorLocation.Height)
            {
                point.Y = point.Y - monitorLocation.Height;
            }

            return point;
        }
        
        private void MousePositionGetterFunc()
        {
            try
            {         
                while (!_terminate)
                {
                    MouseActionsNativeMethods.GetCursorPos(out _currentPoint);
                    // The point is wrapped to the size of the current monitor whichever physical
                    // screen the cursor is on.
                    _currentPoint = NormalizePosition(_currentPoint, _currentMonitorVm.Location);
                    _videowallPosition = new Point
                    {
                        X = _currentMonitorVm.Location.Left + _currentPoint.X,
                        Y = _currentMonitorVm.Location.Top + _currentPoint.Y
                    };
                    Thread.Sleep(150);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, "Ошибка в процессе получения позиции мыши");
            }

        }

        private bool GetFitMonitorByMousePosition(Point point)
        {
            VideowallMonitorVm monitorVm = null;

            if (monitorVm.IpAddress == _currentMonitorVm.IpAddress)
            {
               _currentMonitorVm = monitorVm;
               return true;
            }

            return false;
            
        }

        /// <summary>
        /// Returns the first monitor whose rectangle contains (x, y), with left and top edges
        /// inclusive and right and bottom exclusive. As a side effect it stores the point relative
        /// to that monitor in _pointOnScreen. When no monitor contains it, returns null and leaves
        /// _pointOnScreen unchanged. Example: a monitor at Left 1920, Top 0 turns (2000, 30) into
        /// (80, 30).
        /// </summary>
        private VideowallMonitorVm GetFitMonitor(int x, int y)
        {
            foreach (var monitor in _monitors)
            {
                if (monitor.Location.Left <= x && monitor.Location.Right > x)
                {
                    if (monitor.Location.Top <= y && monitor.Location.Bottom > y)
                    {
                        _pointOnScreen.X = x - monitor.Location.Left;
                        _pointOnScreen.Y = y - monitor.Location.Top;
                        return monitor;
                    }
                }
            }
            
            return null;
        }
        /// <summary>
        /// Finds the WPF window containing the visual and returns the bounds of the screen holding
        /// its handle. On a missing window, a zero handle or an exception it logs and returns
        /// Rectangle.Empty.
        /// </summary>
        private Rectangle GetCureentScreenBounds(Visual visual)
        {
            try
            {
                var parentWindow = AncestorHelper.FindVisualParent<Window>(visual);
                if (parentWindow != null)
                {
                    var handle = new WindowInteropHelper(parentWindow).Handle;
                    if (handle != IntPtr.Zero)
                    {
                        return Screen.FromHandle(handle).Bounds;
                    }
                    Log.Warn("Не удалось получить handle главного окна");
                }
                else
                {
                    Log.Warn("Не найдено главное окно приложения");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Ошибка в процессе получения границ рабочей области экрана");
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// The handler is copied first so an unsubscribe on another thread between the check and
        /// the call cannot leave it null.
        /// </summary>
        private void RaiseMonitorChangedToExternal()
        {
            var handler = MonitorChangedToExternal;
            if (handler != null) handler();
        }

        private void RaiseMonitorChangedToLocal()
        {
            var handler = MonitorChangedToLocal;
            if (handler != null) handler();
        }
    }
}
