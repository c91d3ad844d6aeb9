using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    public class ChannelDeviceDef
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public AddressPoint AddressPoint { get; set; }

        public double ArchiveMinDeepnessInDays { get; set; }

        public double ArchiveMaxDeepnessInDays { get; set; }

        public Dictionary<StreamTypes, StreamSettings> StreamsSettings { get; set; } = new Dictionary<StreamTypes, StreamSettings>();
    }
}
