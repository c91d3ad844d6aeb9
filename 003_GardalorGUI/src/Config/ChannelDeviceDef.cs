using System;
using System.Collections.Generic;
using Gardalor.DirectView.Device.Type;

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

        public bool IsUseDeviceArchive { get; set; }

        public Guid DevTypeId { get; set; }

        /// <summary>
        /// Скорости воспроизведения архива, заданные для канала; null - по типу хранилища устройства.
        /// </summary>
        public List<double> ArchivePlaybackSpeeds { get; set; }

        public DeviceStorageType DeviceStorageType { get; set; }

        /// <summary>
        /// Модули аналитики, подключённые к каналу.
        /// </summary>
        public List<Guid> AttachedAnalysts { get; set; } = new List<Guid>();

        public List<Guid> GetAvailableAnalystPlugins(Guid channelId)
        {
            return channelId == Id ? new List<Guid>(AttachedAnalysts) : new List<Guid>();
        }

        public string GetIpAndPortStringOrEmpty()
        {
            return AddressPoint == null ? string.Empty : $"{AddressPoint.Host}:{AddressPoint.Port}";
        }
    }
}
