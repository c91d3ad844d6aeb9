using System.Windows;
using System.Windows.Controls;
using Gardalor.Config;
using Gardalor.GUI.Grids;

namespace Gardalor.GUI.IssueNotification
{
    /// <summary>
    /// Держит колокольчик в правом нижнем углу сетки над панелью управления правой нижней ячейки.
    /// </summary>
    internal class NotificationBellLocationController
    {
        private const int RealTimePanelHeight = 32;
        private const int ArchivePanelHeight = 64;
        private const int SmallArchivePanelHeight = 32;

        private readonly NotificationBellVm _notificationBellVm;
        private readonly GridsProvider _gridsProvider;
        private readonly FrameworkElement _bellArea;
        private readonly GridInfoProvider _gridInfoProvider = new GridInfoProvider();
        private readonly NotificationBellVisibilityProvider _visibilityProvider = new NotificationBellVisibilityProvider();
        private bool _isFullscreenMode;

        public NotificationBellLocationController(NotificationBellVm notificationBellVm, GridsProvider gridsProvider, FrameworkElement bellArea)
        {
            _notificationBellVm = notificationBellVm;
            _gridsProvider = gridsProvider;
            _bellArea = bellArea;
        }

        public void UpdateNotificationBellPosition(int selectedPlaceIndex)
        {
            _gridInfoProvider.LastSelectedCellIndex = _gridInfoProvider.SelectedCellIndex;
            _gridInfoProvider.SelectedCellIndex = selectedPlaceIndex;
            UpdateVerticalOffset();
        }

        public void ProcessAttachViewerEvent(VideoViewer viewer, int placeIndex)
        {
            var cell = (viewer.Parent as FrameworkElement)?.Parent as FrameworkElement;
            if (!(cell?.Parent is Grid layout))
                return;

            _gridInfoProvider.UpdateGridRowsAndColumnsCount(layout.ColumnDefinitions.Count, layout.RowDefinitions.Count);
            if (_gridInfoProvider.IsViewerInRightBottomCell(Grid.GetColumn(cell) + Grid.GetColumnSpan(cell), Grid.GetRow(cell) + Grid.GetRowSpan(cell)))
                _gridInfoProvider.RightBottomPlaceIndex = placeIndex;
            else if (_gridInfoProvider.RightBottomPlaceIndex == placeIndex)
                _gridInfoProvider.RightBottomPlaceIndex = -1;
            UpdateVerticalOffset();
        }

        public void ProcessDetachViewerEvent(int placeIndex)
        {
            if (_gridInfoProvider.RightBottomPlaceIndex == placeIndex)
                _gridInfoProvider.RightBottomPlaceIndex = -1;
            UpdateVerticalOffset();
        }

        public void ProcessPopupViewerShownEvent(FrameworkElement popupViewerFrame)
        {
            if (!popupViewerFrame.IsVisible || !_bellArea.IsVisible)
                return;

            _visibilityProvider.ClientWindowSize = _bellArea.RenderSize;
            _visibilityProvider.CurrentVerticalOffsetInPx = _notificationBellVm.VerticalOffset;
            var frame = new Rect(_bellArea.PointFromScreen(popupViewerFrame.PointToScreen(new Point())), popupViewerFrame.RenderSize);
            _notificationBellVm.IsBellVisible = _visibilityProvider.IsBellVisibleBehindPopupViewer(frame);
            popupViewerFrame.IsVisibleChanged += OnPopupViewerVisibleChanged;
        }

        public void ProcessGridConfigChangedEvent()
        {
            UpdateVerticalOffset();
        }

        public void ProcessGridModeChangedEvent()
        {
            _gridInfoProvider.IsArchiveGridMode = _gridsProvider.CurrentGridMode == GridModes.Archive;
            _gridInfoProvider.RightBottomPlaceIndex = -1;
            _gridInfoProvider.SelectedCellIndex = -1;
            _gridInfoProvider.LastSelectedCellIndex = -1;
            UpdateVerticalOffset();
        }

        public void ProcessFullscreenModeChangedEvent(bool isFullscreenMode)
        {
            _isFullscreenMode = isFullscreenMode;
            UpdateVerticalOffset();
        }

        public void ProcessArchiveVideoViewerOpenedEvent()
        {
            _gridInfoProvider.IsActiveCellInArchiveMode = true;
            UpdateVerticalOffset();
        }

        public void ProcessVideoViewerClosedEvent()
        {
            _gridInfoProvider.IsActiveCellInArchiveMode = false;
            UpdateVerticalOffset();
        }

        private void OnPopupViewerVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
                return;

            ((FrameworkElement)sender).IsVisibleChanged -= OnPopupViewerVisibleChanged;
            _notificationBellVm.IsBellVisible = true;
        }

        private void UpdateVerticalOffset()
        {
            _notificationBellVm.VerticalOffset = GetPanelHeight(GetBottomPanelType());
        }

        private CellPanelType GetBottomPanelType()
        {
            if (_gridInfoProvider.IsArchiveGridMode || _gridInfoProvider.IsActiveCellInArchiveMode)
                return CellPanelType.ArchivePanel;

            if (!_isFullscreenMode && !_gridInfoProvider.IsRightBottomCellSelected())
                return CellPanelType.Empty;

            return _gridsProvider.GetSurveillanceGrid()?.GetCellPanelType(_gridInfoProvider.SelectedCellIndex) ?? CellPanelType.Empty;
        }

        private static int GetPanelHeight(CellPanelType panelType)
        {
            switch (panelType)
            {
                case CellPanelType.RealTimePanel:
                    return RealTimePanelHeight;
                case CellPanelType.ArchivePanel:
                    return ArchivePanelHeight;
                case CellPanelType.SmallArchivePanel:
                    return SmallArchivePanelHeight;
                default:
                    return 0;
            }
        }
    }
}
