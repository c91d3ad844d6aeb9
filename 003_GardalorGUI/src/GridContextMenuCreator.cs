using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;
using Gardalor.Config;
using Gardalor.GUI.ArchiveMarks;
using Gardalor.GUI.GIS;
using Gardalor.GUI.Grids.ContextMenu;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Пункты контекстного меню ячеек сетки: выбор канала ячейки, удаление из ячейки, полный экран, тревожная ячейка.
    /// </summary>
    public class GridContextMenuCreator : IGridContextMenuCreator
    {
        public event EventHandler<ArchiveMarkCreatedEventArgs> ArchiveMarkCreated;

        private readonly string _userName;

        public GridContextMenuCreator(ISurveillanceGrid surveillanceGrid,
            IGridConfigsProvider gridConfigsProvider,
            IGridsController gridsController,
            string userName,
            IDisabledFeaturesInfo disabledFeaturesInfo,
            GisController gisController)
        {
            SurveillanceGrid = surveillanceGrid;
            GridConfigsProvider = gridConfigsProvider;
            GridsController = gridsController;
            _userName = userName;
        }

        protected ISurveillanceGrid SurveillanceGrid { get; }

        protected IGridConfigsProvider GridConfigsProvider { get; }

        protected IGridsController GridsController { get; }

        protected virtual bool IsFullscreenModeForbidden => false;

        public virtual List<MenuAction> GetVideoViewerMenuActions(
            GridMenuActionsInitParams gridMenuActionsInitParams,
            GridCellMode mode,
            Guid channelId,
            IChannelDescription secChannel,
            bool isDeviceArchive,
            IPlaceFinder placeFinder)
        {
            var behavior = new GridMenuActionBehavior(placeFinder);
            var result = new List<MenuAction> { CreateChannelSelectorMenuAction(behavior, channelId) };

            var hideMenuAction = new MenuAction(0, 1, behavior) { Header = Localization.Strings.GUI.GridContextMenu.HideItem };
            hideMenuAction.Command = new RelayCommand(ActiveChannelHide);
            hideMenuAction.CommandParameter = hideMenuAction;
            result.Add(hideMenuAction);

            if (!IsFullscreenModeForbidden)
            {
                result.Add(new MenuAction(0, 2, behavior)
                {
                    Header = Localization.Strings.GUI.GridContextMenu.FullScreenItem,
                    Command = new RelayCommand(_ => GridsController.TurnOnFullScreenMode(behavior.GetPlaceIndex()))
                });
            }

            result.Add(new MenuAction(3, 15, behavior)
            {
                Header = Localization.Strings.GUI.CrossCameraTracking.CrossCameraTrackingText,
                Command = new RelayCommand(_ =>
                {
                    GridsController.TurnOffFullScreenMode();
                    GridsController.StartCrossCameraTracking(behavior.GetPlaceIndex());
                })
            });

            CalendarVm markTimeProvider = gridMenuActionsInitParams?.ArchiveMarkTimeProvider;
            if (markTimeProvider != null)
            {
                result.Add(new MenuAction(2, 5, behavior)
                {
                    Header = Localization.Strings.GUI.GridContextMenu.CreateMarkItem,
                    Command = new RelayCommand(_ => CreateArchiveMark(channelId, markTimeProvider.DateTimeUtcPickerValue))
                });
            }

            return result;
        }

        /// <summary>
        /// Создает архивную метку канала на время, отправляет ее серверу и оповещает сетку.
        /// </summary>
        public void CreateArchiveMark(Guid channelId, DateTime timeUtc)
        {
            var mark = new ArchiveMarkEvent
            {
                Id = Guid.NewGuid(),
                EventTime = timeUtc,
                Name = Localization.Strings.GUI.GridContextMenu.NewMarkName,
                UserName = _userName
            };
            CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateChannelEvent(channelId, mark, Support.InitiatorProvider.GetInitiator(), EventCategories.Unknown));
            ArchiveMarkCreated?.Invoke(this, new ArchiveMarkCreatedEventArgs(mark, channelId));
        }

        public List<MenuAction> GetGridCellStubMenuActions(IPlaceFinder placeFinder)
        {
            var behavior = new GridMenuActionBehavior(placeFinder);
            var result = new List<MenuAction> { CreateChannelSelectorMenuAction(behavior, Guid.Empty) };
            if (GridConfigsProvider.IsMonitoringAlarmCellEnabled())
            {
                result.Add(new MenuAction(0, 1, behavior)
                {
                    Header = Localization.Strings.GUI.GridContextMenu.AlarmCellItem,
                    Command = new RelayCommand(_ => ChangeMonitoringAlarmCellStub(behavior.GetPlaceIndex()))
                });
            }
            return result;
        }

        public void ChangeMonitoringAlarmCellStub(int placeIndex)
        {
            GridsController.SetMonitoringAlarmCell(placeIndex);
        }

        protected virtual bool ShowChannelInContextMenuTree(IChannelDescription secChannel)
        {
            return !GridConfigsProvider.IsRealtimeForbidden(secChannel.Id);
        }

        /// <summary>
        /// Ставит в ячейку канал, выбранный в пункте меню.
        /// </summary>
        protected virtual void ActiveChannelSwitchChannel(object menuAction)
        {
            var action = menuAction as MenuAction;
            var behavior = action?.Behavior as GridMenuActionBehavior;
            if (behavior == null)
            {
                return;
            }

            int placeIndex = behavior.GetPlaceIndex();
            GridCellConfig cellConfig = SurveillanceGrid.TryGetVideoViewerConfig(placeIndex);
            if (cellConfig?.ChannelGuid == action.ChannelId)
            {
                return;
            }

            GridCellConfig newConfig = GridsController.TryModifyCellConfig(placeIndex, cellConfig?.Mode ?? GridCellMode.Realtime, action.ChannelId);
            SurveillanceGrid.PutViewer(placeIndex, newConfig);
        }

        /// <summary>
        /// Убирает канал из ячейки.
        /// </summary>
        protected virtual void ActiveChannelHide(object menuAction)
        {
            var behavior = (menuAction as MenuAction)?.Behavior as GridMenuActionBehavior;
            if (behavior == null)
            {
                return;
            }

            int placeIndex = behavior.GetPlaceIndex();
            GridsController.TryRemoveCellConfig(placeIndex);
            SurveillanceGrid.PutViewer(placeIndex, null);
        }

        /// <summary>
        /// Пункт поиска по архиву канала ячейки (нужны архив и индекс канала).
        /// </summary>
        protected MenuAction GetSearchMenuAction(bool rtEnabled, bool archiveEnabled, IChannelDescription secChannel, GridMenuActionBehavior behavior)
        {
            var menuAction = new MenuAction(3, 13, behavior)
            {
                Header = Localization.Strings.GUI.GridContextMenu.SearchItem,
                Command = new RelayCommand(_ => (SurveillanceGrid as ISurveillanceGridEx)?.StartInteractiveSearch(behavior.GetPlaceIndex()))
            };

            if (!rtEnabled || !archiveEnabled || !secChannel.IsIndexatorEnabled)
            {
                menuAction.Visibility = System.Windows.Visibility.Collapsed;
            }

            return menuAction;
        }

        protected string GetDeviceArhiveMenuActionHeader(IChannelDescription secChannel)
        {
            return Localization.Strings.GUI.ExpertGrid.DeviceArchiveProvider;
        }

        private MenuAction CreateChannelSelectorMenuAction(GridMenuActionBehavior behavior, Guid channelId)
        {
            var menuAction = new MenuAction(0, 0, behavior) { Header = Localization.Strings.GUI.GridContextMenu.ChannelItem, ChannelId = channelId };
            var popup = new Popup { StaysOpen = false, Placement = PlacementMode.MousePoint };
            popup.Opened += (sender, args) =>
            {
                var selectorVm = new ChannelSelectorForCellVm(
                    GridConfigsProvider.GetRootSecObjectDescription(),
                    GetMenuChannels(GridConfigsProvider.GetRootSecObjectDescription()),
                    menuAction.ChannelId);
                selectorVm.ChannelSelected += selectedChannelId =>
                {
                    popup.IsOpen = false;
                    menuAction.ChannelId = selectedChannelId;
                    menuAction.IsChecked = true;
                    ActiveChannelSwitchChannel(menuAction);
                };
                popup.Child = new ChannelSelectorForCell { DataContext = selectorVm };
            };
            popup.Closed += (sender, args) =>
            {
                ((popup.Child as ChannelSelectorForCell)?.DataContext as IDisposable)?.Dispose();
                popup.Child = null;
            };
            menuAction.Popup = popup;
            menuAction.Command = new RelayCommand(_ => popup.IsOpen = true);
            return menuAction;
        }

        private List<Guid> GetMenuChannels(ISecObjectDescription secObject)
        {
            var result = new List<Guid>();
            foreach (ISecObjectDescription channel in secObject.Channels)
            {
                IChannelDescription channelDescription = GridConfigsProvider.TryGetChannelDescription(channel.Id);
                if (channelDescription != null && ShowChannelInContextMenuTree(channelDescription))
                {
                    result.Add(channel.Id);
                }
            }

            foreach (ISecObjectDescription childObject in secObject.ChildObjects)
            {
                result.AddRange(GetMenuChannels(childObject));
            }

            return result.Distinct().ToList();
        }
    }
}
