using System;
using System.Collections.Generic;
using Gardalor.GUI;
using Gardalor.GUI.ArchiveEpisodes;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class ArchiveEpisodesTests
    {
        [Fact]
        public void SavedEpisodeIsListedByTheJournalAndTheTimelineAndATimeWithoutArchiveIsRefused()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            var episodesService = new ArchiveEpisodesGuiService(server.ArchiveEpisodesService, null);
            var entrance = Guid.Parse("04456930-cb02-4b12-9e0f-7f15c7b89d8e");
            var recordStart = new DateTime(2026, 12, 10, 9, 30, 0, DateTimeKind.Utc);

            Assert.True(server.Configuration.CommonConfig.ArchiveServiceSettings.IsArchiveServiceEnabled);
            Assert.True(episodesService.SaveArchiveEpisode(entrance, recordStart.AddSeconds(10)));
            Assert.False(episodesService.SaveArchiveEpisode(entrance, recordStart.AddDays(1)));

            var journal = new ArchiveEpisodeJournalVm(null, episodesService);
            ArchiveEpisode episode = Assert.Single(journal.Episodes);
            Assert.Equal(entrance, episode.CameraId);
            Assert.Equal(recordStart, episode.StartTimeUtc);
            Assert.Equal(recordStart.AddSeconds(40), episode.EndTimeUtc);

            var timelineSegments = new ArchiveEpisodeSegmentReader(null, null, episodesService)
                .ReceiveAsync(null, null, new List<Guid> { entrance }, recordStart.AddHours(-1), recordStart.AddHours(1)).Result;
            Assert.Equal(recordStart, Assert.Single(timelineSegments).StartUtcTime);
        }
    }
}
