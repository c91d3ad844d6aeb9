/*
 * Reads the archive episode segments for the archive timeline. The client has no way to read
 * archive episodes back from a server: the only episodes service it holds
 * (IArchiveEpisodesGuiService) saves an episode and lists none, and no reader of episodes exists
 * in the client or its server connection. So this reader gives no segments; it keeps the common
 * config and the current user's authentication, which a reading request to each camera's server
 * would need.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Gardalor.Config;

namespace Gardalor.GUI
{
    internal class ArchiveEpisodeSegmentReader : IArchiveElementReader<TimelineArchiveEpisodeSegment>
    {
        private readonly ICommonConfigReader _commonConfigReader;

        private readonly IUserAuthenticationService _userAuthenticationService;

        public ArchiveEpisodeSegmentReader(ICommonConfigReader commonConfigReader, IUserAuthenticationService userAuthenticationService)
        {
            _commonConfigReader = commonConfigReader;
            _userAuthenticationService = userAuthenticationService;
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
            return Task.FromResult(new List<TimelineArchiveEpisodeSegment>());
        }
    }
}
