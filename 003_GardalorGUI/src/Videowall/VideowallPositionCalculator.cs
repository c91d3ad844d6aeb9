/*
 * Tracks a cursor position in wall coordinates across a list of monitor rectangles and moves it by
 * relative offsets. When the cursor crosses between monitors of the controlling computer and
 * monitors of other computers, it reports this through IVideowallMouseController.
 * CalculateVideowallPosition limits each axis to the wall extent and refuses moves that land
 * outside every monitor. It takes a second step when a move first reaches a monitor edge, then
 * stores the result. ControlClient must be set, and VideowallPosition must lie on a monitor,
 * before a move, because the edge and owner checks dereference the monitor found.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Gardalor.GUI.Videowall
{
    class VideowallPositionCalculator
    {
        /// <summary>
        /// Public and mutable; CalculateVideowallPosition writes it only after a move is accepted.
        /// </summary>
        public Point VideowallPosition = new Point();
        public VideowallMonitorVm ControlClient { get; set; }

        private readonly List<VideowallMonitorVm> _monitors;
        private readonly IVideowallMouseController _videowallMouseController;

        public VideowallPositionCalculator(IVideowallMouseController videowallMouseController, List<VideowallMonitorVm> monitors)
        {
            _monitors = monitors;
            _videowallMouseController = videowallMouseController;
        }

        public Point CalculateVideowallPosition(int offsetX, int offsetY)
        {
            Point nextPoint = GetNextPoint(VideowallPosition, offsetX, offsetY);

            if (FindFitMonitor(nextPoint.X, nextPoint.Y) == null)
            {
                return VideowallPosition;
            }

            bool firstPointOnBoard = IsMouseOnBoard(VideowallPosition);
            bool executeOnBoardCalculation = IsMouseOnBoard(nextPoint);

            // Reaching an edge from the interior repeats the offset. With monitors spanning X
            // 0..1920 and starting at 1920, moving right by 1 from 1919 lands on 1920 and
            // continues to 1921.
            if (!firstPointOnBoard && executeOnBoardCalculation)
            {
                nextPoint = GetNextPoint(nextPoint, offsetX, offsetY);
            }

            // The second step can leave every monitor, for example across a gap, in which case the
            // move is dropped.
            if (FindFitMonitor(nextPoint.X, nextPoint.Y) == null)
            {
                return VideowallPosition;
            }

            // Comparing the old and new owners means the controller is told only on a transition,
            // never on moves within the same side.
            if (IsPointOnLocalMonitor(VideowallPosition) && IsPointOnRemoteMonitor(nextPoint))
            {
                _videowallMouseController.MonitorChangedToExternal();
            }

            if (IsPointOnRemoteMonitor(VideowallPosition) && IsPointOnLocalMonitor(nextPoint))
            {
                _videowallMouseController.MonitorChangedToLocal();
            }

            VideowallPosition = nextPoint;

            return nextPoint;
        }

        public VideowallMonitorVm FindFitMonitor()
        {
            return FindFitMonitor(VideowallPosition.X, VideowallPosition.Y);
        }

        public Point GetLocalPositionOnMonitor()
        {
            VideowallMonitorVm currentMonitor = FindFitMonitor(VideowallPosition.X, VideowallPosition.Y);
            // Yields the offset from the monitor's top-left corner; a position outside every
            // monitor makes currentMonitor null here.
            return new Point(VideowallPosition.X - currentMonitor.Location.Left, VideowallPosition.Y - currentMonitor.Location.Top);
        }

        public bool IsMouseOnRemoteMonitor()
        {
            return IsPointOnRemoteMonitor(VideowallPosition);
        }

        private bool IsPointOnLocalMonitor(Point point)
        {
            return !IsPointOnRemoteMonitor(point);
        }

        private bool IsPointOnRemoteMonitor(Point point)
        {
            VideowallMonitorVm monitor = FindFitMonitor(point.X, point.Y);
            // A monitor counts as remote when its ComputerId differs from ControlClient's;
            // everything else is local.
            if (monitor.ComputerId != ControlClient.ComputerId)
            {
                return true;
            }

            return false;
        }

        private Rectangle GetFullWallResolution()
        {
            int right = 0;
            int bottom = 0;
            foreach (VideowallMonitorVm monitor in _monitors)
            {
                // The extra 1 pairs with the strict < in GetNextPoint, so X can reach
                // Location.Right, which FindFitMonitor counts as inside. For a monitor at X 1920
                // with width 1920, right becomes 3841 and X may reach 3840. The wall always starts
                // at 0,0, so negative coordinates are never reached.
                int monitorRight = monitor.Location.X + monitor.Location.Width + 1;
                int monitorBottom = monitor.Location.Y + monitor.Location.Height + 1;
                if (monitorRight > right)
                {
                    right = monitorRight;
                }

                if (monitorBottom > bottom)
                {
                    bottom = monitorBottom;
                }
            }

            return new Rectangle(0, 0, right, bottom);
        }

        private bool IsMouseOnBoard(Point videowallPoint)
        {
            VideowallMonitorVm videowallMonitor = FindFitMonitor(videowallPoint.X, videowallPoint.Y);

            // Only the first monitor containing the point is tested, so a shared edge is judged
            // against that monitor's sides.
            if (videowallMonitor.Location.Left == videowallPoint.X || videowallMonitor.Location.Right == videowallPoint.X || videowallMonitor.Location.Top == videowallPoint.Y || videowallMonitor.Location.Bottom == videowallPoint.Y)
            {
                return true;
            }

            return false;
        }

        private Point GetNextPoint(Point videowallPoint, int offsetX, int offsetY)
        {
            Rectangle fullWallResolution = GetFullWallResolution();
            int nextX = videowallPoint.X + offsetX;
            int nextY = videowallPoint.Y + offsetY;

            // Each axis is checked alone; an axis whose step would leave the wall keeps its old
            // value instead of stopping at the border.
            if (nextX < fullWallResolution.Right && nextX >= fullWallResolution.Left)
            {
                videowallPoint.X += offsetX;
            }

            if (nextY < fullWallResolution.Bottom && nextY >= fullWallResolution.Top)
            {
                videowallPoint.Y += offsetY;
            }

            return videowallPoint;
        }

        private VideowallMonitorVm FindFitMonitor(int x, int y)
        {
            foreach (VideowallMonitorVm monitor in _monitors)
            {
                // Bounds are inclusive on all four sides, so a shared edge belongs to whichever
                // monitor comes first in the list.
                if (monitor.Location.Left <= x && monitor.Location.Right >= x && monitor.Location.Top <= y && monitor.Location.Bottom >= y)
                {
                    return monitor;
                }
            }

            return null;
        }
    }
}
