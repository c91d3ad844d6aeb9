using System;
using Gardalor.Config;

namespace Gardalor.GUI
{
    /// <summary>
    /// Свойства выгружаемого канала.
    /// </summary>
    public class ExportingChannelProperties
    {
        public ExportingChannelProperties(Guid id, string name, bool hasSound, RotationModes rotation, Guid channelTypeGuid, bool isDeviceArchive)
        {
            Id = id;
            Name = name;
            HasSound = hasSound;
            Rotation = rotation;
            ChannelTypeGuid = channelTypeGuid;
            IsDeviceArchive = isDeviceArchive;
        }

        public Guid Id { get; }

        public string Name { get; }

        public bool HasSound { get; }

        public RotationModes Rotation { get; }

        public Guid ChannelTypeGuid { get; }

        public bool IsDeviceArchive { get; }

        public ChannelForExport ToChannelForExport()
        {
            return new ChannelForExport(Id, Name, ChannelTypeGuid, HasSound);
        }
    }
}
