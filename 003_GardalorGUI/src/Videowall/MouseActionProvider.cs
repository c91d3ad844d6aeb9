/*
 * Supplies mouse movement offsets in one of two modes. When the mouse is on a remote monitor,
 * GetOffset waits up to 15 seconds for the latest offset pushed through the controller's
 * MouseOffsetGot event. Otherwise it measures how far the local cursor moved since the previous
 * read. The event handler and GetOffset share the stored offset and a ManualResetEvent under one
 * lock. Dispose unsubscribes and signals the event, so a waiting caller wakes and returns
 * Point.Empty.
 */
using System.Drawing;
using System.Threading;

namespace Gardalor.GUI.Videowall
{
    internal class MouseActionProvider
    {
        /// <summary>
        /// Set when a remote offset arrives or on disposal, and reset by GetOffset once the offset
        /// is read.
        /// </summary>
        private readonly ManualResetEvent _sync;

        private int _dx;
        private int _dy;
        private Point _localCurPoint;
        private Point _localPrevPoint;
        private readonly object _locker = new object();
        private readonly IVideowallMouseController _videowallMouseController;
        private volatile bool _disposed;

        public MouseActionProvider(IVideowallMouseController videowallMouseController)
        {
            _sync = new ManualResetEvent(false);

            _videowallMouseController = videowallMouseController;
            videowallMouseController.MouseOffsetGot += MouseActionRaise;

            // Sets the baseline, so the first local GetOffset reports movement since construction.
            MouseActionsNativeMethods.GetCursorPos(out _localPrevPoint);
        }

        public void Dispose()
        {
            lock (_locker)
            {
                if (_disposed)
                {
                    return;
                }
                _videowallMouseController.MouseOffsetGot -= MouseActionRaise;
                _disposed = true;
                // Releases any thread blocked in GetOffset so that it sees _disposed and returns
                // Point.Empty.
                _sync.Set();
            }
        }

        private void MouseActionRaise(int dx, int dy)
        {
            lock (_locker)
            {
                if (_disposed)
                {
                    return;
                }
                // Only the newest offset is kept, so an event arriving before GetOffset reads
                // overwrites the previous one.
                _dx = dx;
                _dy = dy;
                _sync.Set();
            }
        }

        public void Reinit()
        {
            MouseActionsNativeMethods.GetCursorPos(out _localPrevPoint);
        }

        public Point GetOffset(bool isMouseOnRemoteMonitor)
        {
            int dx;
            int dy;

            if (isMouseOnRemoteMonitor)
            {
                // A timeout with no event also yields Point.Empty.
                if (_disposed || _sync.WaitOne(15000) == false)
                {
                    return Point.Empty;
                }
                lock (_locker)
                {
                    if (_disposed)
                    {
                        return Point.Empty;
                    }
                    dx = _dx;
                    dy = _dy;
                    // Resetting under the same lock that MouseActionRaise takes means no offset
                    // can be set between the read and the reset and then lost.
                    _sync.Reset();
                }
            }
            else
            {
                MouseActionsNativeMethods.GetCursorPos(out _localCurPoint);
                // For example, previous (100,200) and current (103,195) give an offset of (3,-5).
                dx = _localCurPoint.X - _localPrevPoint.X;
                dy = _localCurPoint.Y - _localPrevPoint.Y;
                // Advancing the baseline makes each call report only the movement since the last
                // call.
                _localPrevPoint = _localCurPoint;
            }

            return new Point { X = dx, Y = dy };
        }
    }

    internal class MouseStateDescription
    {
        public int OffsetX;
        public int OffsetY;
        public bool IsLeftMouseButtonDown;
        public bool IsRightMouseButtonDown;
    }
}
