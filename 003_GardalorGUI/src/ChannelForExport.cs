using System;

namespace Gardalor.GUI
{
    /// <summary>
    /// Канал, выбранный для выгрузки архива.
    /// </summary>
    public class ChannelForExport
    {
        private readonly bool _hasSound;

        public ChannelForExport(Guid id, string name, Guid channelTypeGuid, bool hasSound)
        {
            Id = id;
            Name = name;
            ChannelTypeGuid = channelTypeGuid;
            _hasSound = hasSound;
        }

        public Guid Id { get; }

        public string Name { get; }

        public Guid ChannelTypeGuid { get; }

        public bool IsSoundEnabled()
        {
            return _hasSound;
        }
    }
}
