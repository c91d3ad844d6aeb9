// Stand-in for the server's index of motion objects used by cross-camera tracking: the objects that
// the configuration lists inside its archive records (<Record channel start end><Object id time
// x y width height /></Record>, times in UTC, the rectangle in parts of the frame, the whole frame
// when it is not given). A search answers the objects of the requested channels inside the
// interval, in time order; the channels with an indexator are those whose records hold objects;
// the archive of channels starts at the earliest start of their records.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Gardalor.GUI.CrossCameraTracking;

namespace Server
{
    public class CrossCameraTrackingService : ICrossCameraTrackingService
    {
        private readonly List<Pattern> _objects;
        private readonly List<Tuple<Guid, DateTime>> _recordStarts;

        public CrossCameraTrackingService(string configurationFilePath)
        {
            var records = XDocument.Load(configurationFilePath).Root.Element("Archive")?.Elements("Record").ToList() ?? new List<XElement>();
            _recordStarts = records.Select(r => Tuple.Create((Guid)r.Attribute("channel"), ParseUtc((string)r.Attribute("start")))).ToList();
            _objects = records.SelectMany(r => r.Elements("Object").Select(o => new Pattern(
                    (Guid)o.Attribute("id"),
                    (Guid)r.Attribute("channel"),
                    ParseUtc((string)o.Attribute("time")),
                    new Rect((double?)o.Attribute("x") ?? 0, (double?)o.Attribute("y") ?? 0,
                        (double?)o.Attribute("width") ?? 1, (double?)o.Attribute("height") ?? 1))))
                .OrderBy(o => o.CurrentPatternTime)
                .ToList();
        }

        public List<Pattern> FindMotionObjects(IList<Guid> channelIds, DateTime fromUtc, DateTime toUtc)
        {
            return _objects
                .Where(o => channelIds.Contains(o.ChannelId) && o.CurrentPatternTime >= fromUtc && o.CurrentPatternTime <= toUtc)
                .ToList();
        }

        public List<Guid> GetChannelsWithIndexator()
        {
            return _objects.Select(o => o.ChannelId).Distinct().ToList();
        }

        public DateTime? GetArchiveStartTime(IList<Guid> channelIds)
        {
            var starts = _recordStarts.Where(r => channelIds.Contains(r.Item1)).Select(r => r.Item2).ToList();
            return starts.Count == 0 ? (DateTime?)null : starts.Min();
        }

        private static DateTime ParseUtc(string value)
        {
            return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }
    }
}
