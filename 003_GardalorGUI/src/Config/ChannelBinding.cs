using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class ChannelBinding
    {
        public Guid ServerId { get; set; }

        public List<Guid> RealTimeForbiddenGroupIds { get; set; } = new List<Guid>();

        public List<Guid> ArchiveForbiddenGroupIds { get; set; } = new List<Guid>();

        public bool IsRealTimeForbidden(UserGroup group)
        {
            return group != null && RealTimeForbiddenGroupIds.Contains(group.Id);
        }

        public bool IsArchiveForbidden(UserGroup group)
        {
            return group != null && ArchiveForbiddenGroupIds.Contains(group.Id);
        }
    }
}
