using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI.ArchiveMarks
{
    /// <summary>
    /// Finds the archive marks of the given channels in a UTC range through the archive
    /// events reader, page by page, and turns each into a mark record with its channel name.
    /// </summary>
    internal class ArchiveMarksFinder : IArchiveMarksFinder
    {
        private const int PageSize = 500;

        private readonly IArchiveEventsReader _archiveEventsReader;
        private readonly IEnumerable<Guid> _channelIds;
        private readonly IChannelNameProvider _channelNameProvider;

        /// <param name="channelIds">The channels whose marks are searched; enumerated anew by each search.</param>
        public ArchiveMarksFinder(IArchiveEventsReader archiveEventsReader, IEnumerable<Guid> channelIds, IChannelNameProvider channelNameProvider)
        {
            _archiveEventsReader = archiveEventsReader ?? throw new ArgumentNullException(nameof(archiveEventsReader));
            _channelIds = channelIds ?? throw new ArgumentNullException(nameof(channelIds));
            _channelNameProvider = channelNameProvider ?? throw new ArgumentNullException(nameof(channelNameProvider));
        }

        public async Task<List<CustomArchiveMarkEvent>> FindArchiveMarksAsync(DateTime fromUtcTime, DateTime toUtcTime)
        {
            var channelIds = _channelIds.ToList();
            var marks = new List<CustomArchiveMarkEvent>();
            var offset = 0;
            while (true)
            {
                var searchParams = new UnifiedLogEventsSearchParams(
                    SelectedItemsStrict<Guid>.CreateStrictSelective(channelIds),
                    SelectedItems<EventCategories>.CreateAll(),
                    SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { typeof(ArchiveMarkEvent).GUID }),
                    fromUtcTime,
                    toUtcTime,
                    SelectedItems<EventInitiatorTypes>.CreateAll(),
                    SelectedItems<Guid>.CreateAll(),
                    true,
                    offset,
                    PageSize);

                var result = await _archiveEventsReader.FindUnifiedLogEventsAsync(searchParams);
                var events = result?.EventsWithInitiator ?? new IArchiveEventWithInitiator[0];
                foreach (var archiveEvent in events)
                {
                    if (archiveEvent.RawEvent is ArchiveMarkEvent mark)
                    {
                        marks.Add(new CustomArchiveMarkEvent
                        {
                            ChannelId = archiveEvent.ChannelId,
                            ChannelName = _channelNameProvider.GetChannelNameById(archiveEvent.ChannelId),
                            MarkName = mark.Name,
                            MarkInfo = mark.Info,
                            Username = mark.UserName,
                            Category = mark.Category,
                            Priority = mark.Priority,
                            EventGuid = mark.Id,
                            MarkUtcTime = mark.EventTime
                        });
                    }
                }

                if (events.Length < PageSize)
                {
                    return marks;
                }

                offset += events.Length;
            }
        }
    }
}
