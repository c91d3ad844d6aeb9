using System;
using System.Collections.Generic;

namespace Gardalor.Archiving
{
    public class ArchiveEventType
    {
        public ArchiveEventType(Guid id, List<Guid> eventSourceIds)
        {
            Id = id;
            EventSourceIds = eventSourceIds;
        }

        public Guid Id { get; }

        public List<Guid> EventSourceIds { get; }
    }
}
