/*
 * Handles the context menu for a remote client grid, with fullscreen mode forbidden. When the user
 * picks a channel for a cell, it either gets a new realtime viewer config for an empty cell or
 * retargets the cell's existing config, then puts the viewer back into the grid.
 */
using System;
using Gardalor.GUI.GIS;

namespace Gardalor.GUI
{
    internal class RemoteClientGridContextMenuCreator : GridContextMenuCreator
    {
        /// <summary>
        /// Fixed at true for every instance of this creator.
        /// </summary>
        protected override bool IsFullscreenModeForbidden => true;

        public RemoteClientGridContextMenuCreator(IRemoteClientGrid remoteClientGrid,
                                                  IGridConfigsProvider gridConfigsProvider,
                                                  IGridsController gridsController,
                                                  string userName,
                                                  IDisabledFeaturesInfo disabledFeaturesInfo,
                                                  GisController gisController)
        : base(remoteClientGrid, gridConfigsProvider, gridsController, userName, disabledFeaturesInfo, gisController)
        { }

        protected override void ActiveChannelSwitchChannel(object menuAction)
        {
            // Actions that are not a MenuAction, or whose behavior is not a
            // GridMenuActionBehavior, are ignored silently.
            var action = menuAction as MenuAction;

            if (action == null)
                return;

            var behaviorInfo = action.Behavior as GridMenuActionBehavior;

            if (behaviorInfo == null)
                return;

            int cellIndex = behaviorInfo.GetPlaceIndex();

            var cellConfig = SurveillanceGrid.TryGetVideoViewerConfig(cellIndex);

            // With no viewer config for the cell, the grids controller supplies a realtime config
            // for the chosen channel.
            if (cellConfig == null)
            {
                Guid channelId = action.ChannelId;
                var viewerConfig = GridsController.TryModifyCellConfig(cellIndex, GridCellMode.Realtime, channelId);
                SurveillanceGrid.PutViewer(cellIndex, viewerConfig);
                return;
            }

            var channelGuid = action.ChannelId;
            // Picking the channel already shown leaves the cell untouched, even if its mode is not
            // realtime.
            if (cellConfig.ChannelGuid == channelGuid)
                return;

            // The existing config object is changed in place, then put again at the same cell
            // index.
            cellConfig.ChannelGuid = channelGuid;
            cellConfig.Mode = GridCellMode.Realtime;

            SurveillanceGrid.PutViewer(cellIndex, cellConfig);
        }
    }
}
