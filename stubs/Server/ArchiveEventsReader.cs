// Stand-in for the client library's archive events reader: the events that the served
// configuration lists (<Events><Event channel time category alarm /></Events>, times in UTC; an
// event with a mark attribute is an archive mark with its id, info, user and priority, one with
// motion="true" a motion-detection result), and the archive marks the client sends it,
// selected by each unified-log or special-events query's channels, categories, event types and interval
// (the listed events name no initiator, so a unified-log query must take every initiator type and
// initiator), ordered, then cut by its offset and limit; its event types are the channel and system
// event types of the client library, which the client can receive (with no event sources); its
// channels are all the configured channels, whose live events the journal listens to.
// The video frame nearest to a time is the archive frame (of the frames receiver) closest to it
// within a second, handed as 24-bit BGR rows.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.GUI.Action_;
using Gardalor.RealTimeFrameProviding;

namespace Server
{
    public class ArchiveEventsReader : IArchiveEventsReader
    {
        private List<ArchiveEventWithInitiator> _events;
        private static readonly TimeSpan NearestFrameWindow = TimeSpan.FromSeconds(1);

        private readonly List<RawChannelInfo> _configuredChannels;
        private readonly IArchiveFramesReceiverFabric _archiveFrames;

        public ArchiveEventsReader(string configurationFilePath, IArchiveFramesReceiverFabric archiveFrames = null)
        {
            _archiveFrames = archiveFrames;
            XElement root = XDocument.Load(configurationFilePath).Root;
            _configuredChannels = root.Element("Channels")?.Elements("Channel")
                .Select(c => new RawChannelInfo((Guid)c.Attribute("id"), (string)c.Attribute("name"), (string)c.Attribute("ip")))
                .ToList() ?? new List<RawChannelInfo>();
            XElement events = root.Element("Events");
            _events = events == null
                ? new List<ArchiveEventWithInitiator>()
                : events.Elements("Event").Select(e => new ArchiveEventWithInitiator(
                    (Guid)e.Attribute("channel"),
                    CreateRawEvent(e, DateTime.Parse((string)e.Attribute("time"), CultureInfo.InvariantCulture,
                        DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal)),
                    (EventCategories)Enum.Parse(typeof(EventCategories), (string)e.Attribute("category") ?? "Common"),
                    (bool?)e.Attribute("alarm") ?? false)).ToList();
        }

        private static RawEvent CreateRawEvent(XElement e, DateTime eventTime)
        {
            if ((bool?)e.Attribute("motion") == true)
            {
                return new MotionDetectionEvent { EventTime = eventTime };
            }

            if (e.Attribute("mark") == null)
            {
                return new RawEvent { EventTime = eventTime };
            }

            return new ArchiveMarkEvent
            {
                EventTime = eventTime,
                Id = (Guid?)e.Attribute("id") ?? Guid.Empty,
                Name = (string)e.Attribute("mark"),
                Info = (string)e.Attribute("info"),
                UserName = (string)e.Attribute("user"),
                Priority = (ArchiveMarkPriority)Enum.Parse(typeof(ArchiveMarkPriority), (string)e.Attribute("priority") ?? "Normal")
            };
        }

        public void Keep(CoreEvent coreEvent)
        {
            _events = new List<ArchiveEventWithInitiator>(_events)
            {
                new ArchiveEventWithInitiator(coreEvent.ChannelId, coreEvent.RawEvent, coreEvent.Category, false)
            };
        }

        public Task<FindUnifiedLogEventsResult> FindUnifiedLogEventsAsync(UnifiedLogEventsSearchParams searchParams)
        {
            var selected = _events
                .Where(e => IsSelected(searchParams.SelectedChannels, e.ChannelId))
                .Where(e => searchParams.StartTime == null || e.RawEvent.EventTime >= searchParams.StartTime)
                .Where(e => searchParams.FinishTime == null || e.RawEvent.EventTime <= searchParams.FinishTime)
                .Where(e => IsOfSelectedTypeAndCategory(searchParams, e))
                .Where(e => TakesEveryInitiator(searchParams));

            selected = searchParams.IsSearchFromBegin
                ? selected.OrderBy(e => e.RawEvent.EventTime)
                : selected.OrderByDescending(e => e.RawEvent.EventTime);

            var found = selected.Skip(searchParams.Offset).Take(searchParams.Limit)
                .Cast<IArchiveEventWithInitiator>().ToArray();
            DateTime? minArchiveTime = _events.Count == 0 ? (DateTime?)null : _events.Min(e => e.RawEvent.EventTime);
            return Task.FromResult(new FindUnifiedLogEventsResult(minArchiveTime, found));
        }

        public Task<FindSpecialEventsResult> FindSpecialEventsAndGroupsAsync(SpecialEventsSearchParams searchParams)
        {
            var selected = _events
                .Where(e => IsSelected(searchParams.SelectedChannels, e.ChannelId))
                .Where(e => searchParams.StartTime == null || e.RawEvent.EventTime >= searchParams.StartTime)
                .Where(e => searchParams.FinishTime == null || e.RawEvent.EventTime <= searchParams.FinishTime)
                .Where(e => IsSelected(searchParams.SelectedCategories, e.Category))
                .Where(e => searchParams.SelectedEventTypeId == Guid.Empty || e.RawEvent.GetType().GUID == searchParams.SelectedEventTypeId)
                .Where(e => searchParams.SelectedEventTypeIds == null || IsSelected(searchParams.SelectedEventTypeIds, e.RawEvent.GetType().GUID))
                .Where(e => searchParams.QueryOptions == null || searchParams.QueryOptions.Comparisons.All(c => c.Any(o => IsTimeComparisonMet(o, e.RawEvent.EventTime))));

            selected = searchParams.IsSearchFromBegin
                ? selected.OrderBy(e => e.RawEvent.EventTime)
                : selected.OrderByDescending(e => e.RawEvent.EventTime);

            var found = selected.Skip(searchParams.Offset).Take(searchParams.Limit).Cast<IArchiveEvent>().ToArray();
            DateTime? minArchiveTime = _events.Count == 0 ? (DateTime?)null : _events.Min(e => e.RawEvent.EventTime);
            return Task.FromResult(new FindSpecialEventsResult(minArchiveTime, found));
        }

        // Column 0 of the events table is the event time; the stand-in answers comparisons on it only.
        private static bool IsTimeComparisonMet(RawQueryOptionsItem option, DateTime eventTime)
        {
            if (option.ColIndex != 0 || !(option.Data is DateTime time))
            {
                return false;
            }

            switch (option.DbDataComparisonTypes)
            {
                case ArchiveDbDataComparisonTypes.Smaller: return eventTime < time;
                case ArchiveDbDataComparisonTypes.SmallerOrEqual: return eventTime <= time;
                case ArchiveDbDataComparisonTypes.Equal: return eventTime == time;
                case ArchiveDbDataComparisonTypes.BiggerOrEqual: return eventTime >= time;
                case ArchiveDbDataComparisonTypes.Bigger: return eventTime > time;
                case ArchiveDbDataComparisonTypes.NotEqual: return eventTime != time;
                default: return false;
            }
        }

        public List<ArchiveEventType> GetEventTypes(bool includeChannelEvents, bool includeSystemEvents)
        {
            return new[] { typeof(RawEvent).Assembly, typeof(SystemEventBase).Assembly }
                .SelectMany(ActionSettingsControlRegistry.LoadableTypes).Where(t => !t.IsAbstract)
                .Where(t => includeChannelEvents && (t == typeof(RawEvent) || t.IsSubclassOf(typeof(RawEvent)))
                    || includeSystemEvents && t.IsSubclassOf(typeof(SystemEventBase)))
                .Select(t => t.GUID).Distinct()
                .Select(id => new ArchiveEventType(id, new List<Guid>())).ToList();
        }

        public List<RawChannelInfo> GetChannels()
        {
            return _configuredChannels;
        }

        public bool FindVideoFrameNearest(Guid channelId, DateTime timeUtc, out int codec, out int width, out int height, out int frameOffsetInChunk,
            out byte[] chunkBody, out DateTime? timestampUtc)
        {
            codec = width = height = frameOffsetInChunk = 0;
            chunkBody = null;
            timestampUtc = null;
            RawFrame frame = _archiveFrames?.ReadArchiveFrames(channelId, timeUtc - NearestFrameWindow, timeUtc + NearestFrameWindow)
                .OrderBy(f => Math.Abs((f.TimeStamp - timeUtc).Ticks)).FirstOrDefault();
            if (frame == null)
            {
                return false;
            }

            using (var stream = new MemoryStream(frame.Data.Data, frame.Data.Offset, frame.Data.Length))
            using (var bitmap = new Bitmap(stream))
            {
                width = bitmap.Width;
                height = bitmap.Height;
                chunkBody = new byte[width * 3 * height];
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(bits.Scan0 + y * bits.Stride, chunkBody, y * width * 3, width * 3);
                }
                bitmap.UnlockBits(bits);
            }

            timestampUtc = frame.TimeStamp;
            return true;
        }

        private static bool IsOfSelectedTypeAndCategory(UnifiedLogEventsSearchParams searchParams, ArchiveEventWithInitiator archiveEvent)
        {
            var categorySelected = IsSelected(searchParams.SelectedCategories, archiveEvent.Category);
            var typeSelected = IsSelected(searchParams.SelectedEventTypes, archiveEvent.RawEvent.GetType().GUID);
            return searchParams.TypeAndCategoryComparisonType == ComparisonType.Or
                ? categorySelected || typeSelected
                : categorySelected && typeSelected;
        }

        // The listed events name no initiator, so only a query that takes every initiator type and initiator finds them.
        private static bool TakesEveryInitiator(UnifiedLogEventsSearchParams searchParams)
        {
            return searchParams.SelectedInitiators.All && (searchParams.SelectedInitiatorTypes.All
                || Enum.GetValues(typeof(EventInitiatorTypes)).Cast<EventInitiatorTypes>().All(searchParams.SelectedInitiatorTypes.Items.Contains));
        }

        private static bool IsSelected<T>(SelectedItems<T> selectedItems, T item)
        {
            return selectedItems.All || selectedItems.Items.Contains(item);
        }

        private class ArchiveEventWithInitiator : IArchiveEventWithInitiator
        {
            public ArchiveEventWithInitiator(Guid channelId, RawEvent rawEvent, EventCategories category, bool isAlarm)
            {
                ChannelId = channelId;
                RawEvent = rawEvent;
                Category = category;
                IsAlarm = isAlarm;
            }

            public RawEvent RawEvent { get; }

            public Guid ChannelId { get; }

            public bool IsAlarm { get; }

            public EventCategories Category { get; }
        }
    }
}
