/*
 * Two tree node content types: one keyed by an event subclass string id, the other by an event
 * Guid.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using GUISDK;

namespace Gardalor.GUI
{
    public class EventSubClassTreeModelContent : TreeViewModelContent
    {
        #region Properties

        public string SubClassId { get; set; }

        #endregion
    }

    public class EventTreeModelContent : TreeViewModelContent
    {
        #region Properties

        public Guid EventId { get; set; }

        #endregion
    }
}
