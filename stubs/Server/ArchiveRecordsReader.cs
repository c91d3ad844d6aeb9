// Stand-in for the client library's archive records reader: the archive records that the served
// configuration lists (<Archive><Record channel start end /></Archive>, times in UTC), filtered
// by each query's channels and interval.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Gardalor.Archiving;
using Gardalor.Archiving.Sequences;

namespace Server
{
    public class ArchiveRecordsReader : IArchiveRecordsReader
    {
        private readonly List<SequenceArchiveDays> _records;

        public ArchiveRecordsReader(string configurationFilePath, Guid serverId)
        {
            ServerId = serverId;
            XElement archive = XDocument.Load(configurationFilePath).Root.Element("Archive");
            _records = archive == null
                ? new List<SequenceArchiveDays>()
                : archive.Elements("Record").Select(r => new SequenceArchiveDays(
                    ParseUtc((string)r.Attribute("start")),
                    ParseUtc((string)r.Attribute("end")),
                    (Guid)r.Attribute("channel"))).ToList();
        }

        public Guid ServerId { get; }

        public List<SequenceArchiveDays> GetRecords(IEnumerable<Guid> channelIds, DateTime fromUtc, DateTime toUtc)
        {
            var channels = channelIds == null ? null : new HashSet<Guid>(channelIds);
            return _records
                .Where(r => channels == null || channels.Contains(r.ChannelId))
                .Where(r => r.EndDateTime >= fromUtc && r.StartDateTime <= toUtc)
                .OrderBy(r => r)
                .ToList();
        }

        private static DateTime ParseUtc(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }
    }
}
