/*
 * Reads the archive episode segments for the archive timeline: the episodes the episodes service
 * lists for the selected cameras within the interval. It keeps the common config and the current
 * user's authentication, which a reading request to each camera's server would need.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Gardalor.Config;

namespace Gardalor.GUI
{
    internal class ArchiveEpisodeSegmentReader : IArchiveElementReader<TimelineArchiveEpisodeSegment>
    {
        private readonly ICommonConfigReader _commonConfigReader;

        private readonly IUserAuthenticationService _userAuthenticationService;

        private readonly IArchiveEpisodesGuiService _archiveEpisodesGuiService;

        public ArchiveEpisodeSegmentReader(ICommonConfigReader commonConfigReader, IUserAuthenticationService userAuthenticationService,
            IArchiveEpisodesGuiService archiveEpisodesGuiService)
        {
            _commonConfigReader = commonConfigReader;
            _userAuthenticationService = userAuthenticationService;
            _archiveEpisodesGuiService = archiveEpisodesGuiService;
            AllowedIntervalTimeSpan = TimeSpan.FromDays(4);
        }

        public int EventsCountLimit => 1000;

        public TimeSpan AllowedIntervalTimeSpan { get; }

        public int ReservedIntervalInPercent => 10;

        public Task<List<TimelineArchiveEpisodeSegment>> ReceiveAsync(
            List<FilterAction> filters,
            List<Guid> analystFilters,
            List<Guid> selectedCameras,
            DateTime fromUtcTime,
            DateTime toUtcTime)
        {
            return Task.FromResult((_archiveEpisodesGuiService?.GetArchiveEpisodes() ?? new List<ArchiveEpisodes.ArchiveEpisode>())
                .Where(e => selectedCameras.Contains(e.CameraId) && e.EndTimeUtc >= fromUtcTime && e.StartTimeUtc <= toUtcTime)
                .Select(e => new TimelineArchiveEpisodeSegment(e)).ToList());
        }
    }
}
