/*
 * Feeds a scrolling event list with pages of unified log events read from the archive. SetParams
 * stores the search filter and item helper and must be called first. Each page request narrows the
 * filter's time window by the list's current edge time and passes it to SendResults. SendResults
 * queries the frame provider, converts each event to a list item, and raises NewItemsFromArchive
 * followed by EndOfItems. Both events run synchronously on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GUIcommon;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;

using GUIcommon.RealTimeFrameProviding;

using GUISDK;

namespace Gardalor.GUI
{
    internal class ScrollableListViewArchiveProvider : IScrollableListViewArchiveProvider
    {
        private UnifiedLogEventsSearchParams _options;
        private UnifiedLogHelper _unifiedLogHelper;

        public void SetParams(UnifiedLogEventsSearchParams options, UnifiedLogHelper helper)
        {
            _options = options;
            _unifiedLogHelper = helper;
        }

        public void GetArchiveItemsSortByDesc(DateTime? maxTime, int count)
        {

            // The upper bound for a descending page is the earlier of the requested time
            // (converted to UTC) and the filter's FinishTime, or whichever one is set. For
            // example, with FinishTime 12:00, a request at 11:30 yields 11:30 and one at 12:30
            // yields 12:00.
            var realTimeMaxValue = maxTime == null
                                       ? (DateTime?)null
                                       : maxTime.Value.ToUniversalTime();

            var maxTimeValue = _options.FinishTime ?? realTimeMaxValue;

            var resultMaxTime = (realTimeMaxValue != null &&
                                 maxTimeValue != null &&
                                 realTimeMaxValue < maxTimeValue)
                                    ? realTimeMaxValue
                                    : maxTimeValue;

            SendResults(count, _options.StartTime, resultMaxTime, true);
        }

        public void GetArchiveItemsSortByAsc(DateTime? minTime, int count)
        {
            // Mirrors the descending case: the lower bound is the later of the UTC request time
            // and the filter's StartTime, or whichever one is set.
            var realTimeMinValue = minTime == null
                                       ? (DateTime?)null
                                       : minTime.Value.ToUniversalTime();

            var minTimeValue = _options.StartTime ?? realTimeMinValue;

            var resultMinTime = (realTimeMinValue != null &&
                                 minTimeValue != null &&
                                 realTimeMinValue > minTimeValue)
                                    ? realTimeMinValue
                                    : minTimeValue;

            SendResults(count, resultMinTime, _options.FinishTime, false);
        }

        public event Action<List<IScrollableListViewItem>> NewItemsFromArchive;

        public event Action<StatusOfArchiveRequest> EndOfItems;

        private void SendResults(int count, DateTime? fromTime, DateTime? toTime, bool sortByDesc)
        {
            UnifiedLogger.LogDebug("Start search from archive");

            var reader = AOManager.ClientsDataProxy.FrameProvider;
            // The query keeps the stored filters and swaps in the computed window. It asks for
            // ascending order when the page is not descending, and takes up to count events from
            // offset 0.
            var searchParams = new UnifiedLogEventsSearchParams(_options.SelectedChannels,
                                                                _options.SelectedCategories,
                                                                _options.SelectedEventTypes,
                                                                fromTime,
                                                                toTime,
                                                                _options.SelectedInitiatorTypes,
                                                                _options.SelectedInitiators,
                                                                !sortByDesc,
                                                                0,
                                                                count,
                                                                null);

            var result = reader.FindUnifiedLogEvents(searchParams);

            var results = new List<IArchiveEventWithInitiator>();

            // A null result or a null event list counts as an empty page.
            if (result != null && result.EventsWithInitiator != null)
            {
                results.AddRange(result.EventsWithInitiator);
            }

            var unifiedLogItems = new List<IScrollableListViewItem>();

            foreach (var item in results)
            {
                try
                {
                    var unifiedLogItem = UnifiedLogHelper.GetUnifiedLogItem(item, _unifiedLogHelper);
                    unifiedLogItems.Add(unifiedLogItem);
                }
                catch (Exception e)
                {
                    // An event that fails conversion is logged with its raw type name and dropped,
                    // so one bad record does not lose the rest of the page.
                    LoggerStub.LogException(e, "Битые данные из архива поступили в Журнал событий: " + item.RawEvent.GetType().Name);
                }
            }

            // Descending pages keep the items' own sort order; ascending pages use the reverse of
            // that order.
            if (sortByDesc)
            {
                unifiedLogItems.Sort();
            }
            else
            {
                unifiedLogItems.Sort();
                unifiedLogItems.Reverse();
            }

            UnifiedLogger.LogDebug("Finished search from archive");

            var handler = NewItemsFromArchive;
            if (handler != null)
            {
                handler(unifiedLogItems);
            }

            // End detection counts raw events, not converted items, so dropped records do not
            // signal the end. With count 50, a page of 30 events reports EndReached and a full 50
            // reports AllOk.
            if (results.Count < count)
            {
                var endHandler = EndOfItems;
                if (endHandler != null)
                {
                    endHandler(StatusOfArchiveRequest.EndReached);
                }
            }
            else
            {
                var endHandler = EndOfItems;
                if (endHandler != null)
                {
                    endHandler(StatusOfArchiveRequest.AllOk);
                }
            }
        }
    }
}
