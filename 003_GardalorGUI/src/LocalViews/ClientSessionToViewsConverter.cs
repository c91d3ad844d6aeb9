/*
 * Turns a session's saved grid cells into client-side local views, one view for each grid layout
 * that has at least one saved cell.
 */
using System;
using System.Collections.Generic;
using Localization;
using Gardalor.Config;

namespace Gardalor.GUI.LocalViews
{
    static class ClientSessionToViewsConverter
    {
        public static List<LocalView> Convert(Session session)
        {
            var views = new List<LocalView>();
            foreach (GridTypes gridType in Enum.GetValues(typeof(GridTypes)))
            {
                var localCells = session.GridConfig.GetCellConfigsForCurrentGrid(gridType);
                if (localCells == null || localCells.Count == 0)
                    continue;
                // A new Guid is made on each call, so converting the same session twice yields
                // views with different Ids.
                var viewId = Guid.NewGuid();
                // The name is the localized prefix, a space, then the layout's ImageName.
                var viewName = Strings.GUI.ClientViews.MyLocalView + " " + gridType.ImageName();
                var cells = new List<ViewCellConfig>();
                foreach (var cell in localCells)
                    cells.Add(new ViewCellConfig(cell.Key, cell.Value));
                views.Add(new LocalView(viewId, viewName, gridType, cells, ViewType.Client));
            }
            return views;

        }
    }
}
