/*
 * Holds the user's unified-log selections in four lists: channels, event initiators, event
 * categories and event ids. It also offers membership predicates that tree views can use to decide
 * which items start selected. The lists can be cleared in place.
 */
using System;
using System.Collections.Generic;
using GUISDK;

namespace Gardalor.GUI
{
    public class UnifiedLogSearchParams
    {
        /// <summary>
        /// The fields are readonly, but the list contents can change. Reset and callers change them
        /// in place, and all holders see the change.
        /// </summary>
        public readonly List<Guid> SelectedChannels;
        public readonly List<Gardalor.RealTimeFrameProviding.EventInitiatorTypes> SelectedInitiators;
        public readonly List<Gardalor.RealTimeFrameProviding.EventCategories> SelectedEventCategories;
        public readonly List<Guid> SelectedEvents;

        public UnifiedLogSearchParams()
        {
            SelectedChannels = new List<Guid>();
            SelectedEventCategories = new List<Gardalor.RealTimeFrameProviding.EventCategories>();
            SelectedEvents = new List<Guid>();
            SelectedInitiators = new List<Gardalor.RealTimeFrameProviding.EventInitiatorTypes>();
        }

        /// <summary>
        /// Clears each list rather than replacing it, so existing references to these lists stay
        /// valid and become empty.
        /// </summary>
        internal void Reset()
        {
            this.SelectedChannels.Clear();
            this.SelectedEventCategories.Clear();
            this.SelectedEvents.Clear();
            this.SelectedInitiators.Clear();
        }

        /// <summary>
        /// Checks whether the channel's description id is among the selected channels. When the
        /// list is empty it returns false for every item, and the same holds for the other
        /// predicates.
        /// </summary>
        public bool ChannelsFilter(CheckableChannelTreeViewModel item)
        {
            return SelectedChannels.Contains(item.Description.Id);
        }

        internal bool EventsFilter(EventTreeModelContent modelContent)
        {
            return SelectedEvents.Contains(modelContent.EventId);
        }

        internal bool EventsCategoryFilter(EventCategoryTreeModelContent modelContent)
        {
            return SelectedEventCategories.Contains(modelContent.EventCategory);
        }

        internal bool InitiatorsFilter(EventInitiatorTreeModelContent modelContent)
        {
            return SelectedInitiators.Contains(modelContent.EventInitiatorType);
        }
    }
}
