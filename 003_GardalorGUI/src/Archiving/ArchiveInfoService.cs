using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving.Sequences;

namespace Gardalor.Archiving
{
    public class ArchiveInfoService : IArchiveInfoService
    {
        private readonly IArchiveRecordsReader _recordsReader;

        public ArchiveInfoService(IArchiveRecordsReader recordsReader)
        {
            _recordsReader = recordsReader ?? throw new ArgumentNullException(nameof(recordsReader));
        }

        public Dictionary<Guid, ArchiveServerInfo> GetServerInfosAsync()
        {
            var serverInfo = new ArchiveServerInfo { ServerId = _recordsReader.ServerId };
            var records = _recordsReader.GetRecords(null, DateTime.MinValue, DateTime.MaxValue);
            foreach (var channelRecords in records.GroupBy(r => r.ChannelId))
            {
                serverInfo.Channels[channelRecords.Key] = new ArchiveChannelInfo
                {
                    ChannelId = channelRecords.Key,
                    FirstFrameTime = channelRecords.Min(r => r.StartDateTime),
                    LastFrameTime = channelRecords.Max(r => r.EndDateTime)
                };
            }

            return new Dictionary<Guid, ArchiveServerInfo> { { serverInfo.ServerId, serverInfo } };
        }
    }
}
