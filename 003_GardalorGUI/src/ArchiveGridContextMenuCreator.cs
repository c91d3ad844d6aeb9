/*
 * Builds the right-click menu for cells of the archive video grid by extending the general grid
 * menu with archive-only items. GetVideoViewerMenuActions takes the base list and appends items
 * for fragments mode, episode saving, search and archive source selection, each shown or collapsed
 * according to configuration, channel settings and the current user's group rights. Each item's
 * command receives its own MenuAction, resolves the grid cell through the item's
 * GridMenuActionBehavior, and then acts on the cell's config and the archive grid. Handlers that
 * change what a cell shows stop playback first and call FindFramesAndFragments last.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Gardalor.Config;
using Gardalor.GUI.GIS;
using Localization;

namespace Gardalor.GUI
{
    /// <summary>
    /// Archive-grid variant of GridContextMenuCreator; it overrides channel switching and hiding so
    /// they also stop playback and refresh frame lookup on the archive grid.
    /// </summary>
    public class ArchiveGridContextMenuCreator : GridContextMenuCreator
    {
        readonly IArchiveGrid _archiveGrid;
        readonly IAnalyseSystemFabric _analyseSystemFabric;
        readonly IGridModesController _gridModesController;
        readonly IUserAuthenticationService _userAuthenticationService;
        readonly IGridConfigsProvider _gridConfigsProvider;

        /// <summary>
        /// The base receives only the current user's name, and gets null when there is no current
        /// user; the full authentication service is kept here for group-rights checks.
        /// </summary>
        public ArchiveGridContextMenuCreator(IArchiveGrid archiveGrid, IGridConfigsProvider gridConfigsProvider, IGridsController gridsController, IAnalyseSystemFabric analyseSystemFabric, IUserAuthenticationService userAuthenticationService, IDisabledFeaturesInfo disabledFeaturesInfo, GisController gisController, IGridModesController gridModesController) :
            base(archiveGrid, gridConfigsProvider, gridsController, userAuthenticationService.CurrentUser?.Name, disabledFeaturesInfo, gisController)
        {
            _archiveGrid = archiveGrid;
            _analyseSystemFabric = analyseSystemFabric;
            _gridModesController = gridModesController;
            _userAuthenticationService = userAuthenticationService;
            _gridConfigsProvider = gridConfigsProvider;
        }

        public override System.Collections.Generic.List<MenuAction> GetVideoViewerMenuActions(ArchiveMarks.GridMenuActionsInitParams initParams, GridCellMode mode, Guid channelId, IChannelDescription secChannel, bool isDeviceArchive, IPlaceFinder placeFinder)
        {
            // The base list is extended in place, so archive items always come after the shared
            // ones.
            System.Collections.Generic.List<MenuAction> result = base.GetVideoViewerMenuActions(initParams, mode, channelId, secChannel, isDeviceArchive, placeFinder);

            var behavior = new GridMenuActionBehavior(placeFinder);

            // A channel can be forbidden for archive and realtime separately; the archive source
            // item needs both allowed.
            var archiveEnabled = !GridConfigsProvider.IsArchiveForbidden(channelId);

            var rtEnabled = !GridConfigsProvider.IsRealtimeForbidden(channelId);

            // Fragments mode, episode saving and both search items are added only with analytics
            // enabled; the archive source item below is added in every case, though it may be
            // collapsed.
            if (GridConfigsProvider.IsAnalyticsEnabled)
            {
                MenuAction fragmentsModeMenuAction = GetArchiveFragmentsModeMenuAction(behavior);
                result.Add(fragmentsModeMenuAction);

                if (CheckUserRightsToSaveArchiveEpisodes())
                {
                    MenuAction saveEpisodeMenuAction = GetSaveArchiveEpisodeMenuAction(behavior);
                    result.Add(saveEpisodeMenuAction);
                }

                MenuAction searchMenuAction = GetSearchMenuAction(rtEnabled, archiveEnabled, secChannel, behavior);

                result.Add(searchMenuAction);

                MenuAction searchColorMenuAction = GetSearchColorMenuAction(secChannel, behavior);

                result.Add(searchColorMenuAction);
            }

            MenuAction archiveMenuAction = GetArchiveTypeMenuAction(mode, rtEnabled, archiveEnabled, secChannel, behavior);

            result.Add(archiveMenuAction);

            return result;
        }

        /// <summary>
        /// Channels whose archive is forbidden are left out of the channel tree, since an archive
        /// grid cannot show them.
        /// </summary>
        protected override bool ShowChannelInContextMenuTree(IChannelDescription secChannel)
        {
            return !GridConfigsProvider.IsArchiveForbidden(secChannel.Id);
        }

        /// <summary>
        /// Returns true only when the episodes service is enabled, the group may access episodes,
        /// and its access level is one of the four listed; any other level returns false.
        /// </summary>
        bool CheckUserRightsToSaveArchiveEpisodes()
        {
            if (!_gridConfigsProvider.IsArchiveEpisodesServiceEnabled)
                return false;

            UserGroup group = _userAuthenticationService.CurrentUser.Group;
            if (!group.CanAccessArchiveEpisodes)
                return false;

            switch (@group.ArchiveEpisodesAccessLevel)
            {
                case ArchiveEpisodesAccessLevel.TotalAccess:
                case ArchiveEpisodesAccessLevel.NotReview:
                case ArchiveEpisodesAccessLevel.OnlyReview:
                case ArchiveEpisodesAccessLevel.OnlyOwnReview:
                    return true;
            }

            return false;
        }

        MenuAction GetSearchColorMenuAction(IChannelDescription ch, GridMenuActionBehavior behavior)
        {
            var menuAction =
                new MenuAction(3, 14, behavior)
                {
                    Header = Strings.GUI.ExpertGrid.SendToSearchItem,
                    Command = new RelayCommand(ActiveChannelSendToSearch)
                };

            // Either failed check collapses the item, and it is still added to the menu, only
            // hidden.
            if (!ch.IsIndexatorEnabled || !ch.AttachedAnalysts.Contains(Guid.Parse("11EA4B56-559B-4AB7-B8A7-80EB116BF56D")))
                menuAction.Visibility = Visibility.Collapsed;
            // The search-rights check is independent of the channel check, so a user without
            // search rights never sees the item.
            if (!_userAuthenticationService.CurrentUser.Group.CanAccessSearch)
                menuAction.Visibility = Visibility.Collapsed;

            return menuAction;
        }

        /// <summary>
        /// Both children share one command and are told apart by AdditionalInfo: false selects the
        /// system archive, true the device archive. The mc item is checked for every mode other
        /// than DeviceArchive; for example mode Archive checks the mc item and leaves the device
        /// item unchecked.
        /// </summary>
        MenuAction GetArchiveTypeMenuAction(GridCellMode mode, bool rtEnabled, bool archiveEnabled, IChannelDescription ch, GridMenuActionBehavior behavior)
        {
            var parentAction = new MenuAction(2, -2, behavior)
            {
                Header = Strings.GUI.ExpertGrid.ArchiveProviderSelect
            };
            var mcArchiveMenuAction = new MenuAction(behavior)
            {
                Header = Strings.GUI.ExpertGrid.McArchiveProvider,
                Command = new RelayCommand(ActiveChannelSwitchToArchive),
                AdditionalInfo = false,
                IsCheckable = true,
                IsChecked = mode != GridCellMode.DeviceArchive
            };
            MenuAction deviceMenuAction = new MenuAction(behavior)
            {
                Command = new RelayCommand(ActiveChannelSwitchToArchive),
                AdditionalInfo = true,
                IsCheckable = true,
                Header = GetDeviceArhiveMenuActionHeader(ch),
                IsChecked = mode == GridCellMode.DeviceArchive
            };

            parentAction.Items.Add(mcArchiveMenuAction);
            parentAction.Items.Add(deviceMenuAction);

            // The checks below only ever collapse items and never make them visible again, so any
            // one failing condition hides the parent for good.
            if (GridConfigsProvider.IsArchiveSourcesSwitchDisabled) parentAction.Visibility = Visibility.Collapsed;

            if (!rtEnabled || !archiveEnabled)
            {
                parentAction.Visibility = Visibility.Collapsed;
            }

            // The parent is hidden when the channel has neither archive; with ArchiveEnabled false
            // and IsUseDeviceArchive true the parent stays visible but only the device child is
            // shown.
            if (!ch.ArchiveEnabled && !ch.IsUseDeviceArchive)
            {
                parentAction.Visibility = Visibility.Collapsed;
            }

            // A device archive with synchronization on is offered only when the device supports
            // concurrent access to this channel.
            if (!ch.IsUseDeviceArchive)
            {
                deviceMenuAction.Visibility = Visibility.Collapsed;
            }
            else if (ch.DeviceArchiveSynchronization && !GridConfigsProvider.DeviceSupportsConcurrentAccess(ch.Id))
            {
                deviceMenuAction.Visibility = Visibility.Collapsed;
            }

            if (!ch.ArchiveEnabled)
            {
                mcArchiveMenuAction.Visibility = Visibility.Collapsed;
            }

            return parentAction;
        }

        MenuAction GetArchiveFragmentsModeMenuAction(GridMenuActionBehavior behavior)
        {
            var menuAction = new MenuAction(2, -2, behavior)
            {
                Header = Strings.GUI.FragmentsMode.FragmentsModeTitle,
                Command = new RelayCommand(ActivateArchiveFragmentsMode)
            };

            return menuAction;
        }

        /// <summary>
        /// The command parameter is expected to be the MenuAction itself; the cell is found from
        /// its behavior, and nothing happens when that cell holds no viewer config.
        /// </summary>
        void ActivateArchiveFragmentsMode(object menuAction)
        {
            if (!(menuAction is MenuAction mi))
                return;

            if (!(mi.Behavior is GridMenuActionBehavior behavior))
                return;

            int placeIndex = behavior.GetPlaceIndex();

            GridCellConfig cfgTarget = SurveillanceGrid.TryGetVideoViewerConfig(placeIndex);

            if (cfgTarget == null)
                return;

            // Fragments mode is switched on for the whole grid, tied to the channel of the clicked
            // cell.
            _gridModesController.SetGridMode(GridModes.ArchiveFragment, cfgTarget.ChannelGuid);
        }

        MenuAction GetSaveArchiveEpisodeMenuAction(GridMenuActionBehavior behavior)
        {
            var menuAction = new MenuAction(2, 6, behavior)
            {
                Header = Strings.GUI.ArchiveEpisodes.SaveEpisode,
                Command = new RelayCommand(SaveArchiveEpisode)
            };

            return menuAction;
        }

        /// <summary>
        /// Unlike the other handlers, this one does not check that the cell holds a viewer before
        /// passing its index on.
        /// </summary>
        void SaveArchiveEpisode(object menuAction)
        {
            if (!(menuAction is MenuAction mi))
                return;

            if (!(mi.Behavior is GridMenuActionBehavior gmab))
                return;

            int placeIndex = gmab.GetPlaceIndex();

            _archiveGrid.SaveArchiveEpisode(placeIndex);
        }

        /// <summary>
        /// Handles both children of the archive source item; the clicked child's AdditionalInfo
        /// decides which mode the cell gets.
        /// </summary>
        void ActiveChannelSwitchToArchive(object menuAction)
        {
            if (!(menuAction is MenuAction mi))
                return;

            if (!(mi.Behavior is GridMenuActionBehavior gmab))
                return;

            GridCellConfig existConfig = SurveillanceGrid.TryGetVideoViewerConfig(gmab.GetPlaceIndex());

            if (existConfig == null)
                return;

            var placeIndex = gmab.GetPlaceIndex();
            bool isDeviceArchive = (bool)mi.AdditionalInfo;

            // Playback stops before the cell mode changes, and frames and fragments are searched
            // only after the viewer has been put back with its new config.
            _archiveGrid.StopPlaying();

            existConfig.Mode = isDeviceArchive ? GridCellMode.DeviceArchive : GridCellMode.Archive;
            // The mode-changed event is raised after the config's mode is set and before the
            // viewer is replaced.
            _archiveGrid.RaiseOnArchiveGridCellModeChanged();
            SurveillanceGrid.PutViewer(placeIndex, existConfig);
            _archiveGrid.FindFramesAndFragments();
        }

        void ActiveChannelSendToSearch(object menuAction)
        {
            if (!(menuAction is MenuAction mi))
                return;

            if (!(mi.Behavior is GridMenuActionBehavior gmab))
                return;

            // The search starts only for a cell that holds a viewer, and the metric is written
            // after the search is started.
            if (SurveillanceGrid.TryGetVideoViewerConfig(gmab.GetPlaceIndex()) == null)
                return;

            _archiveGrid.StartHumanSearch(gmab.GetPlaceIndex());
            Metrics.WriteEvent("StartHumanSearchFromContextMenu");
        }

        protected override void ActiveChannelSwitchChannel(object menuAction)
        {
            var mi = menuAction as MenuAction;

            if (mi == null)
                return;

            // An unchecked item is only marked as checked and the grid stays unchanged; only a
            // call on an already checked item switches channels.
            if (!mi.IsChecked)
            {
                mi.IsChecked = true;
                return;
            }

            var gmab = mi.Behavior as GridMenuActionBehavior;

            if (gmab == null)
                return;

            Metrics.WriteEvent("OpenChannelInSyncArchiveGridFromContextMenu");

            int index = gmab.GetPlaceIndex();

            GridCellConfig existConfig = SurveillanceGrid.TryGetVideoViewerConfig(index);

            var currentChannelID = mi.ChannelId;
            // The same channel in the cell toggles it off: the cell config is removed and the
            // viewer cleared. An empty cell has a null config, so it goes to the else branch and
            // gets the channel. For example, a cell showing channel A clicked on A is emptied, and
            // clicked on B switches to B.
            if (existConfig?.ChannelGuid == currentChannelID)
            {
                if (SurveillanceGrid.TryGetVideoViewerConfig(index) == null)
                    return;

                GridsController.TryRemoveCellConfig(index);
                SurveillanceGrid.PutViewer(index, null);
            }
            else
            {
                _archiveGrid.StopPlaying();

                // The switched-in channel always opens in Archive mode, not DeviceArchive,
                // whatever the cell's previous mode was.
                GridCellConfig result = GridsController.TryModifyCellConfig(index, GridCellMode.Archive, currentChannelID);
                SurveillanceGrid.PutViewer(index, result);
                _archiveGrid.FindFramesAndFragments();
            }
        }

        /// <summary>
        /// Hiding is wrapped so playback stops before the base hides the cell and frames and
        /// fragments are searched again afterwards.
        /// </summary>
        protected override void ActiveChannelHide(object menuAction)
        {
            _archiveGrid.StopPlaying();
            base.ActiveChannelHide(menuAction);
            _archiveGrid.FindFramesAndFragments();
        }
    }
}
