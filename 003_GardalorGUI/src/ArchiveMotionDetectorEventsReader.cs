/*
 * Reads motion detection fragments for the archive timeline. ReceiveAsync does work only when the
 * motion filter is selected: it finds each distinct server that owns one of the requested cameras,
 * asks each server in turn for fragments in the time range, wraps them as timeline segments and
 * sorts them by start time. Per-server failures are logged and contribute nothing, so one
 * unreachable server does not stop the others. Each server's motion-detection results for its own
 * cameras come from the archive events reader, one fragment per result.
 */
using Gardalor.Archiving;
using Gardalor.ClientServer.RawProcessors.MotionFragments;
using Gardalor.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.RealTimeFrameProviding;
using System.Threading.Tasks;

namespace Gardalor.GUI
{
    internal class ArchiveMotionDetectorEventsReader : IArchiveElementReader<TimelineMotionDetectorSegment>
    {
        #region Fields
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly IArchiveEventsReader _archiveEventsReader;
        #endregion

        #region Constructors
        public ArchiveMotionDetectorEventsReader(IArchiveEventsReader archiveEventsReader, ICommonConfigReader commonConfigReader)
        {
            _archiveEventsReader = archiveEventsReader;
            _commonConfigReader = commonConfigReader;
            // The timeline receiver refuses to load visible ranges longer than this span for this
            // reader.
            AllowedIntervalTimeSpan = TimeSpan.FromDays(4);
        }
        #endregion

        #region Implementation of IArchiveElementReader

        /// <summary>
        /// Passed to every server request as its limit; the timeline receiver pages past it by
        /// starting its next request after the last fragment received.
        /// </summary>
        public int EventsCountLimit => 1000;
        public TimeSpan AllowedIntervalTimeSpan { get; }
        /// <summary>
        /// Percentage of the visible span that the timeline receiver adds on each side before
        /// loading.
        /// </summary>
        public int ReservedIntervalInPercent => 10;

        public async Task<List<TimelineMotionDetectorSegment>> ReceiveAsync(List<FilterAction> filters,
            List<Guid> analystFilters, List<Guid> selectedCameras, DateTime fromUtcTime, DateTime toUtcTime)
        {
            var segments = new List<TimelineMotionDetectorSegment>();
            // Without the motion filter no server is contacted and an empty list is returned.
            if (!filters.Contains(FilterAction.Motion))
                return segments;
            try
            {
                var commonConfig = _commonConfigReader.GetCommonConfig();
                var serversIds = GetServerIdsContainingSelectedChannels(selectedCameras, commonConfig);
                foreach (var serverId in serversIds)
                {
                    var fragments = await GetFragmentsFromServerAsync(commonConfig, serverId, fromUtcTime, toUtcTime, selectedCameras, EventsCountLimit);
                    segments.AddRange(fragments.Select(f => new TimelineMotionDetectorSegment(f)));
                }
                // Servers are queried one after another, so this sort merges their results into a
                // single time order.
                segments = segments.OrderBy(s => s.StartUtcTime).ToList();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error requesting DD fragments from servers.(43FD351F-9C8B-43E7-BBDC-B1239B1C1440)");
            }
            return segments;
        }

        private async Task<List<MotionFragment>> GetFragmentsFromServerAsync(CommonConfig commonConfig, Guid serverId, DateTime fromTimeUtc, DateTime toTimeUtc, List<Guid> camerasIds, int eventsReadLimit)
        {
            var motionFragments = new List<MotionFragment>();
            try
            {
                // The server's motion-detection results in the range, for its own cameras; each result
                // is one frame's detection, so it gives a fragment of that instant.
                var serverCameras = camerasIds.Where(c => commonConfig.GetServerByChannel(c).Id == serverId).ToList();
                var searchParams = new SpecialEventsSearchParams(SelectedItemsStrict<Guid>.CreateStrictSelective(serverCameras), typeof(MotionDetectionEvent).GUID,
                    SelectedItems<EventCategories>.CreateAll(), fromTimeUtc, toTimeUtc, true, 0, eventsReadLimit, null, null);
                var findResult = await _archiveEventsReader.FindSpecialEventsAndGroupsAsync(searchParams);
                if (findResult == null)
                    return motionFragments;

                motionFragments = findResult.Events.Select(e => new MotionFragment { ChannelId = e.ChannelId, StartTimeUtc = e.RawEvent.EventTime, EndTimeUtc = e.RawEvent.EventTime }).ToList();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, string.Format("Error requesting DD fragments from server, Server ID: {0}", serverId) + "(631BA67F-E79E-4CB2-9DEF-BEE9E778C862)");
            }
            return motionFragments;
        }

        /// <summary>
        /// Maps each camera to its server and keeps each server once, in first-seen order; two
        /// cameras on one server give one request.
        /// </summary>
        private IEnumerable<Guid> GetServerIdsContainingSelectedChannels(List<Guid> selectedCameras, CommonConfig commonConfig)
        {
            var serverIds = new List<Guid>();
            foreach (var selectedCamera in selectedCameras)
            {
                var server = commonConfig.GetServerByChannel(selectedCamera);

                if (!serverIds.Contains(server.Id))
                    serverIds.Add(server.Id);
            }
            return serverIds;
        }

        #endregion
    }
}
