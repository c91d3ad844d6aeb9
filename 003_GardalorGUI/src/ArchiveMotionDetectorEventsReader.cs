/*
 * Reads motion detection fragments for the archive timeline. ReceiveAsync does work only when the
 * motion filter is selected: it finds each distinct server that owns one of the requested cameras,
 * asks each server in turn for fragments in the time range, wraps them as timeline segments and
 * sorts them by start time. Per-server failures are logged and contribute nothing, so one
 * unreachable server does not stop the others. A request URL is built for both the local and the
 * external address of a server, and the send helper receives both.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RawProcessors.MotionFragments;
using Gardalor.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Gardalor.GUI
{
    internal class ArchiveMotionDetectorEventsReader : IArchiveElementReader<TimelineMotionDetectorSegment>
    {
        #region Fields
        private readonly ICommonConfigReader _commonConfigReader;
        #endregion

        #region Constructors
        public ArchiveMotionDetectorEventsReader(ICommonConfigReader commonConfigReader)
        {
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
                var authInfo = AuthInfo.GetCurrent();
                var serversIds = GetServerIdsContainingSelectedChannels(selectedCameras, commonConfig);
                foreach (var serverId in serversIds)
                {
                    var fragments = await GetFragmentsFromServerAsync(commonConfig, serverId, authInfo, fromUtcTime, toUtcTime, selectedCameras, EventsCountLimit);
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

        private async Task<List<MotionFragment>> GetFragmentsFromServerAsync(CommonConfig commonConfig, Guid serverId, AuthInfo authInfo, DateTime fromTimeUtc, DateTime toTimeUtc, List<Guid> camerasIds, int eventsReadLimit)
        {
            var motionFragments = new List<MotionFragment>();
            try
            {
                var server = commonConfig.GetServer(serverId);
                var serverUrls = server.GetServerUrls();
                var requestForConnectNotification = new ServerRequest();
                RequestHelper.AddAuthInfo(requestForConnectNotification, authInfo);

                // With routing enabled, the server's own addresses go along as additional data
                // while the request is sent to the destination addresses, for the connected
                // server itself as for any other server reached through it.
                if (ServerRouting.IsRoutingEnabled())
                {
                    var destinationServerUrl = ServerRouting.GetDestinationServerUrls(serverId);
                    requestForConnectNotification.GetAdditionalData().Add("targetserverurl", serverUrls.LocalUrl);
                    requestForConnectNotification.GetAdditionalData().Add("targetexternalserverurl", serverUrls.ExternalUrl);
                    serverUrls = destinationServerUrl;
                }

                var localUrl = ConstructRequestUrl(serverUrls.LocalUrl, fromTimeUtc, toTimeUtc, camerasIds, eventsReadLimit);
                var externalUrl = ConstructRequestUrl(serverUrls.ExternalUrl, fromTimeUtc, toTimeUtc, camerasIds, eventsReadLimit);
                var requestDestination = new ServerUrls(localUrl, externalUrl);

                using (var response = await RequestHelper.SendAsync(requestForConnectNotification, requestDestination, CancellationToken.None))
                {
                    // A non-success status yields an empty list rather than an error.
                    if (!response.IsSuccessStatusCode)
                        return motionFragments;

                    var content = await response.Content.ReadAsStringAsync();
                    motionFragments = JsonHelper.Deserialize<List<MotionFragment>>(content);
                }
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
        private string ConstructRequestUrl(string serverUrl, DateTime fromTimeUtc, DateTime toTimeUtc, List<Guid> selectedChannelsIds, int eventsReadLimit)
        {
            // An address that is not set produces an empty URL.
            if (string.IsNullOrEmpty(serverUrl))
                return string.Empty;
            var fromTimeStamp = JsonHelper.Serialize(fromTimeUtc);
            var toTimeStamp = JsonHelper.Serialize(toTimeUtc);
            var timeQuery = "?" + $"fromtime={fromTimeStamp}&totime={toTimeStamp}&" +
                            $"limit={eventsReadLimit}&responsetype=json";
            // Camera identifiers are joined with '+'. Example: cameras A and B give
            // "&camerasids=A+B"; with no cameras the parameter is left empty.
            var channelsQuery = "&camerasids=";
            foreach (var channelId in selectedChannelsIds)
                channelsQuery += $"{channelId}+";
            channelsQuery = channelsQuery.TrimEnd('+');
            return $"{serverUrl}/motionfragments{timeQuery}{channelsQuery}";
        }

        #endregion
    }
}
