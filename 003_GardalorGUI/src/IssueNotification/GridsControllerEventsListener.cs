/*
 * Forwards grid events to a NotificationBellLocationController so it can reposition or hide the
 * bell. Events come from two sources, a GridsProvider for viewer selection, attachment and popups,
 * and a GridsController for configuration, mode, fullscreen and video viewer changes. Each handler
 * unpacks the event data and makes one call on the bell controller. Subscribe and unsubscribe
 * touch the same ten handlers and are meant to be called as a pair, since C# events are multicast
 * and a second subscribe would relay every event twice. A null bell controller turns every handler
 * into a no-op through the null-conditional calls.
 */
using Gardalor.GUI.Grids;

namespace Gardalor.GUI.IssueNotification
{
    class GridsControllerEventsListener
    {
        private readonly GridsController _gridsController;
        private readonly GridsProvider _gridsProvider;
        private readonly NotificationBellLocationController _notificationBellLocationController;

        public GridsControllerEventsListener(GridsController gridsController, GridsProvider gridsProvider, NotificationBellLocationController notificationBellLocationController)
        {
            _gridsController = gridsController;
            _gridsProvider = gridsProvider;
            _notificationBellLocationController = notificationBellLocationController;
        }

        public void SubscribeToGridsControllerEvents()
        {
            // Only the grids controller is tested; if it is null, no handler is attached to either
            // source.
            if (_gridsController == null)
                return;

            _gridsProvider.GridViewerSelected += OnGridViewerSelected;
            _gridsProvider.GridViewerUnselected += OnGridViewerUnselected;
            _gridsProvider.ViewerAttached += OnViewerAttached;
            _gridsProvider.ViewerDetached += OnViewerDetached;
            _gridsProvider.PopupViewerShown += OnPopupViewerShown;
            _gridsController.ViewConfigChanged += OnViewConfigChanged;
            _gridsController.GridModeChanged += OnGridModeChanged;
            _gridsController.FullScreenModeChanged += OnFullScreenModeChanged;
            _gridsController.VideoViewerOpened += OnVideoViewerOpened;
            _gridsController.VideoViewerClosed += OnVideoViewerClosed;
        }

        public void UnsubscribeFromGridsControllerEvents()
        {
            // Uses the same guard as subscription so the two stay symmetric; removing a handler
            // that was never added is a no-op for C# events.
            if (_gridsController == null)
                return;

            _gridsProvider.GridViewerSelected -= OnGridViewerSelected;
            _gridsProvider.GridViewerUnselected -= OnGridViewerUnselected;
            _gridsProvider.ViewerAttached -= OnViewerAttached;
            _gridsProvider.ViewerDetached -= OnViewerDetached;
            _gridsProvider.PopupViewerShown -= OnPopupViewerShown;
            _gridsController.ViewConfigChanged -= OnViewConfigChanged;
            _gridsController.GridModeChanged -= OnGridModeChanged;
            _gridsController.FullScreenModeChanged -= OnFullScreenModeChanged;
            _gridsController.VideoViewerOpened -= OnVideoViewerOpened;
            _gridsController.VideoViewerClosed -= OnVideoViewerClosed;
        }

        private void OnGridViewerSelected(int placeIndex)
        {
            // The selected place index is passed through unchanged so the bell can follow the
            // selected cell.
            _notificationBellLocationController?.UpdateNotificationBellPosition(placeIndex);
        }

        private void OnGridViewerUnselected()
        {
            // -1 is passed as the no-selection place index, the same value GridInfoProvider starts
            // its index properties with.
            _notificationBellLocationController?.UpdateNotificationBellPosition(-1);
        }

        private void OnViewerAttached(ViewerPlacementEventArgs e)
        {
            var viewer = e.Viewer;
            var placeIndex = e.PlaceIndex;

            // Both the viewer and its place index are forwarded, while detaching below needs only
            // the place index.
            _notificationBellLocationController?.ProcessAttachViewerEvent(viewer, placeIndex);
        }

        private void OnViewerDetached(ViewerPlacementEventArgs e)
        {
            var placeIndex = e.PlaceIndex;

            _notificationBellLocationController?.ProcessDetachViewerEvent(placeIndex);
        }

        private void OnPopupViewerShown(object sender, PopupViewerShownEventArgs e)
        {
            var popupViewerFrame = e.PopupViewerFrame;

            // Only the popup frame is forwarded, which NotificationBellVisibilityProvider can test
            // against the bell's position.
            _notificationBellLocationController?.ProcessPopupViewerShownEvent(popupViewerFrame);
        }

        private void OnViewConfigChanged()
        {
            _notificationBellLocationController?.ProcessGridConfigChangedEvent();
        }

        private void OnGridModeChanged()
        {
            _notificationBellLocationController?.ProcessGridModeChangedEvent();
        }

        private void OnFullScreenModeChanged()
        {
            // The event carries no argument, so the current fullscreen state is read back from the
            // grids controller when the event fires.
            var isFullscreenMode = _gridsController.IsGridInFullScreenMode;
            
            _notificationBellLocationController?.ProcessFullscreenModeChangedEvent(isFullscreenMode);
        }

        private void OnVideoViewerOpened()
        {
            _notificationBellLocationController?.ProcessArchiveVideoViewerOpenedEvent();
        }

        private void OnVideoViewerClosed()
        {
            _notificationBellLocationController?.ProcessVideoViewerClosedEvent();
        }
    }
}
