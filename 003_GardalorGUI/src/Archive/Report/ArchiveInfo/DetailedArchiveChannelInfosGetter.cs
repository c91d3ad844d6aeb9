/*
 * Builds per-channel archive reports for a local date range on a background task. GetAsync
 * requests stored archive intervals for all channels over a UTC window padded by two days on each
 * side, and reads server archive info. For each configured channel it combines its settings with
 * those results into parameters for BuildDetailedArchiveChannelInfo. That method marks each local
 * day as archived when IsWithInIntervals finds an interval covering it, and computes the real
 * depth from the first and last frame times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.Archiving.Sequences;

namespace Gardalor.GUI.Archive.Report.ArchiveInfo
{
    internal class DetailedArchiveChannelInfosGetter
    {
        private readonly IArchiveIntervalsProvider _archiveIntervalsProvider;
        private readonly Gardalor.Config.IChannelsConfigReader _channelsConfigReader;
        private readonly Gardalor.Archiving.Sequences.IArchiveInfoService _archiveInfoService;

        public DetailedArchiveChannelInfosGetter(IArchiveIntervalsProvider archiveIntervalsProvider,
            Gardalor.Config.IChannelsConfigReader channelsConfigReader,
            IArchiveInfoService archiveInfoService)
        {
            // Each dependency is required; a null one throws ArgumentNullException here rather
            // than failing later inside the background task.
            if (archiveIntervalsProvider == null) throw new ArgumentNullException("archiveIntervalsProvider");
            if (channelsConfigReader == null) throw new ArgumentNullException("channelsConfigReader");
            if (archiveInfoService == null) throw new ArgumentNullException("archiveInfoService");

            _archiveIntervalsProvider = archiveIntervalsProvider;
            _channelsConfigReader = channelsConfigReader;
            _archiveInfoService = archiveInfoService;
        }
        /// <summary>
        /// Returns one entry per channel in the order of channels, skipping any channel whose
        /// configuration is not found, so the list can be shorter than the input.
        /// </summary>
        public Task<List<DetailedArchiveChannelInfo>> GetAsync(List<Guid> channels, DateTime fromDateLocal, DateTime toDateLocal)
        {
            return Task.Run(() =>
            {
                // Padding by two days before the UTC conversion keeps intervals near the range
                // edges in the query even where the local day and the UTC day differ.
                var fromDateMorning = fromDateLocal.AddDays(-2)
                    .ToUniversalTime().Date;

                var toDateNight = toDateLocal.AddDays(2)
                    .ToUniversalTime().Date;

                var result = new List<DetailedArchiveChannelInfo>();

                // The interval query is started once for all channels; its Result is read inside
                // the loop, blocking the background thread until it completes.
                var archiveIntervals = _archiveIntervalsProvider.GetArchiveIntervalsAsync(
                    channels,
                    fromDateMorning,
                    toDateNight);

                var serverInfos = _archiveInfoService.GetServerInfosAsync();
                foreach (var channelId in channels)
                {
                    var channelFullConfig = _channelsConfigReader.FindChannelConfig(channelId);
                    if (channelFullConfig == null)
                        continue;

                    var channelConfig = channelFullConfig.ChDef;

                    // Null when no server reports this channel; the real depth then stays zero.
                    var archiveChannelInfo = GetArchiveChannelInfo(serverInfos, channelId);
                    // Settings depths are fractional days, rounded down, except that values
                    // between 0 and 1 become one day.
                    var minArchiveDepthFromSettings =
                        GetRoundedArchiveDepthInDays(channelConfig.ArchiveMinDeepnessInDays);
                    var maxArchiveDepthFromSettings =
                        GetRoundedArchiveDepthInDays(channelConfig.ArchiveMaxDeepnessInDays);


                    var archiveChannelInfoParameters = new ArchiveChannelInfoParameters(
                        channelConfig.Name,
                        channelConfig.Id,
                        minArchiveDepthFromSettings,
                        maxArchiveDepthFromSettings,
                        archiveIntervals.Result,
                        archiveChannelInfo,
                        fromDateLocal,
                        toDateLocal);

                    var detailedArchiveChannelInfo = BuildDetailedArchiveChannelInfo(archiveChannelInfoParameters);
                    result.Add(detailedArchiveChannelInfo);
                }

                return result;
            });

        }

        /// <summary>
        /// Searches the servers in dictionary enumeration order and returns the first channel info
        /// any server reports, or null if none does.
        /// </summary>
        private static Archiving.ArchiveChannelInfo GetArchiveChannelInfo(Dictionary<Guid, Archiving.ArchiveServerInfo> serverInfos, Guid channelId)
        {
            return serverInfos.Select(serverInfo => serverInfo.Value.GetChannel(channelId))
                .FirstOrDefault(archiveChannelInfo => archiveChannelInfo != null);
        }

        private static DetailedArchiveChannelInfo BuildDetailedArchiveChannelInfo(ArchiveChannelInfoParameters archiveChannelInfoParameters)
        {
            var detailedInfo = new DetailedArchiveChannelInfo
            {
                ChannelName = archiveChannelInfoParameters.ChannelName,
                MinArchiveDepthFromSettingsInDay = archiveChannelInfoParameters.MinArchiveDepthFromSettings,
                MaxArchiveDepthFromSettingsInDay = archiveChannelInfoParameters.MaxArchiveDepthFromSettings
            };

            // Intervals for all requested channels arrive together, so only those with this
            // channel's id are kept.
            var currentChannelArchiveSequences = archiveChannelInfoParameters
                .ArchiveDateTimeIntervals
                .Where(t => t.ChannelId == archiveChannelInfoParameters.ChannelId).ToList();
            var days = TablePresentation.Extensions.DateExtensions.EachDay(
                archiveChannelInfoParameters.FromTimeLocal,
                archiveChannelInfoParameters.ToTimeLocal);

            foreach (var currentDateLocal in days)
            {
                var current = currentDateLocal;

                var isWithInIntervals = IsWithInIntervals(currentChannelArchiveSequences, current);
                var archiveDayStatus = ArchiveDayStatus.None;
                if (isWithInIntervals)
                {
                    archiveDayStatus = ArchiveDayStatus.IsArchiveExists;
                }

                var archivedDay = new ArchivedDay
                {
                    DateTime = current,
                    ArchiveDayStatus = archiveDayStatus
                };

                detailedInfo.ArchivedDays.Add(archivedDay);
            }

            // Counts calendar days inclusively from the first to the last frame date: a first
            // frame on the 3rd and a last on the 5th give 2 + 1 = 3, and a single day gives 1.
            var realArchiveDepth = 0;
            var archiveChannelInfo = archiveChannelInfoParameters.ArchiveChannelInfo;
            if (archiveChannelInfo != null
                 && archiveChannelInfo.FirstFrameTime.HasValue
                 && archiveChannelInfo.LastFrameTime.HasValue)
            {
                var lastFrameTimeLocal = archiveChannelInfo.LastFrameTime.Value;
                var firstFrameTimeLocal = archiveChannelInfo.FirstFrameTime.Value;

                var depthTimeSpan = lastFrameTimeLocal.Date - firstFrameTimeLocal.Date;
                realArchiveDepth = depthTimeSpan.Days + 1;
            }

            detailedInfo.RealArchiveDepthInDays = realArchiveDepth;

            return detailedInfo;
        }

        /// <summary>
        /// True when the day lies between the local start date and local end date of any interval,
        /// both ends inclusive, so partly covered days count; for days at midnight, an interval
        /// from 22:00 on the 5th to 01:00 on the 7th marks the 5th, 6th and 7th.
        /// </summary>
        private static bool IsWithInIntervals(IEnumerable<ArchiveDateTimeInterval> currentChannelArchiveSequences, DateTime currentDateLocal)
        {
            foreach (var sequence in currentChannelArchiveSequences)
            {
                // Bounds are converted to local time before taking their dates, so day boundaries
                // follow the same local calendar as the tested days.
                var sequenceStartLocalTime =
                    sequence.StartArchiveDateTime.ToLocalTime();
                var sequenceEndLocalTime =
                    sequence.EndArchiveDateTime.ToLocalTime();

                var currectTimeGreaterThanStartDate = currentDateLocal >= sequenceStartLocalTime.Date;

                if (currentDateLocal <= sequenceEndLocalTime.Date && currectTimeGreaterThanStartDate)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Examples: 0.5 gives 1, 2.7 gives 2, 0 gives 0, and a negative value is floored too, so
        /// -0.5 gives -1.
        /// </summary>
        private int GetRoundedArchiveDepthInDays(double archiveDepthInDays)
        {
            return (archiveDepthInDays > 0 && archiveDepthInDays < 1)
                                ? 1
                                : (int)Math.Floor(archiveDepthInDays);
        }
    }
}
