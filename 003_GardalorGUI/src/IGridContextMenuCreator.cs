/*
 * Builds context-menu actions for grid cells: one list for a video viewer, depending on cell mode,
 * channel and device-archive flag, and one for an empty cell stub. ArchiveMarkCreated reports
 * marks made from the menu; placeFinder lets actions ask for their cell's index.
 */
using System;
using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.GUI.ArchiveMarks;

namespace Gardalor.GUI
{
    public interface IGridContextMenuCreator
    {
        event EventHandler<ArchiveMarkCreatedEventArgs> ArchiveMarkCreated;

        List<MenuAction> GetVideoViewerMenuActions(
            GridMenuActionsInitParams gridMenuActionsInitParams,
            GridCellMode mode,
            Guid channelId, 
            IChannelDescription secChannel, 
            bool isDeviceArchive, 
            IPlaceFinder placeFinder);

        List<MenuAction> GetGridCellStubMenuActions(IPlaceFinder placeFinder);

        void ChangeMonitoringAlarmCellStub(int placeIndex);
    }
}
