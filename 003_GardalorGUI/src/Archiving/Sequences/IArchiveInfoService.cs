using System;
using System.Collections.Generic;

namespace Gardalor.Archiving.Sequences
{
    public interface IArchiveInfoService
    {
        Dictionary<Guid, ArchiveServerInfo> GetServerInfosAsync();
    }
}
