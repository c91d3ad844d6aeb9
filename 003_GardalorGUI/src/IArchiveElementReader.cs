/*
 * Loads timeline items of type T from the archive for a UTC interval, asynchronously, filtered by
 * event kinds, analyst ids and cameras; the properties give a count cap, the longest allowed
 * interval and a reserve percentage.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Gardalor.GUI
{
    internal interface IArchiveElementReader<T> where T : ITimelineItemModel
    {
        int EventsCountLimit { get; }

        TimeSpan AllowedIntervalTimeSpan { get; }

        int ReservedIntervalInPercent { get; }

        Task<List<T>> ReceiveAsync(
            List<FilterAction> filters,
            List<Guid> analystFilters,
            List<Guid> selectedCameras,
            DateTime fromUtcTime,
            DateTime toUtcTime);
    }
}
