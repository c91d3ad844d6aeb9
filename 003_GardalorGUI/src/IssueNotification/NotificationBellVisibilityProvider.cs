/*
 * Decides whether the notification bell stays visible when a popup viewer opens. The bell is
 * treated as a 40-pixel square at the window's bottom-right corner, raised by the current vertical
 * offset.
 */
using System.Windows;

namespace Gardalor.GUI.IssueNotification
{
    class NotificationBellVisibilityProvider
    {
        private const double BellSize = 40;

        public Size ClientWindowSize { get; set; }
        public int CurrentVerticalOffsetInPx { get; set; }

        public bool IsBellVisibleBehindPopupViewer(Rect popupViewerFrame)
        {
            var bellSize = new Size(BellSize, BellSize);
            var bellPositionX = ClientWindowSize.Width - BellSize;
            // For example, an 800x600 window with offset 20 places the bell's top-left corner at
            // (760, 540).
            var bellPositionY = ClientWindowSize.Height - BellSize - CurrentVerticalOffsetInPx;
            var bellPosition = new Point(bellPositionX, bellPositionY);
            var bellFrame = new Rect(bellPosition, bellSize);

            // Any overlap with the popup frame counts as the bell being hidden.
            return !popupViewerFrame.IntersectsWith(bellFrame);
        }
    }
}
