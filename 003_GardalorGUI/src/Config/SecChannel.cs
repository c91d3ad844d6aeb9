using System;
using System.Collections.Generic;
using Gardalor.IpDevices.Registration;
using Gardalor.OutputSound;
using Gardalor.RealTimeFrameProviding;
using OutputSoundCodec = Gardalor.OutputSound.OutputSoundCodec;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class SecChannel : IChannelDescription, ISecObjectDescription
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public bool ArchiveEnabled { get; set; }

        public bool IsUseDeviceArchive { get; set; }

        public Guid ServerId { get; set; }

        public string Ip { get; set; }

        public bool IsSoundOn { get; set; }

        public bool IsTransmitSoundOn { get; set; }

        public bool IsPTZ { get; set; }

        public bool IsFaceDetectorEnabled { get; set; }

        public bool IsInteractiveSearchEnabled { get; set; }

        public bool DeviceArchiveSynchronization { get; set; }

        public bool IsIndexatorEnabled { get; set; }

        public List<Guid> AttachedAnalysts { get; set; } = new List<Guid>();

        public List<Guid> AttachedEventProcessors { get; set; } = new List<Guid>();

        public bool SoundDetectorEnable { get; set; }

        public Dictionary<Guid, byte[]> AnalystsSettings { get; set; } = new Dictionary<Guid, byte[]>();

        public Dictionary<Guid, byte[]> EventProcessorsSettings { get; set; } = new Dictionary<Guid, byte[]>();

        public bool IsAttachedAnalyst(Guid pluginId)
        {
            return AttachedAnalysts.Contains(pluginId) || AttachedEventProcessors.Contains(pluginId);
        }

        public bool UseAlternativeStreams { get; set; }

        public Dictionary<StreamTypes, StreamSettings> StreamsSettings { get; set; } = new Dictionary<StreamTypes, StreamSettings>();

        public RotationModes ArchiveRotationMode { get; set; }

        public Guid DevTypeId { get; set; }

        public bool IsProxyEnabled { get; set; }

        IEnumerable<ISecObjectDescription> ISecObjectDescription.ChildObjects
        {
            get { return new ISecObjectDescription[0]; }
        }

        IEnumerable<ISecObjectDescription> ISecObjectDescription.Channels
        {
            get { return new ISecObjectDescription[0]; }
        }

        public RotationModes GetArchiveRotationMode()
        {
            return ArchiveRotationMode;
        }

        /// <summary>
        /// Возможности типа устройства канала, как их зарегистрировал драйвер.
        /// </summary>
        public bool DeviceSupportsCapability(DevType_Capabilities capability)
        {
            DevType_RegInfo devType = GetDevType();
            return devType != null && (devType.Capabilities & capability) == capability;
        }

        public ConnectionParameters ExtractConnectionParameters()
        {
            return new ConnectionParameters();
        }

        /// <summary>
        /// Кодек передачи звука на устройство: динамический, если драйвер узнаёт его у устройства,
        /// иначе по возможностям воспроизведения звука типа устройства; null, если звук не воспроизводится.
        /// </summary>
        public OutputSoundCodec GetSupportedOutputSoundCodec()
        {
            DevType_RegInfo devType = GetDevType();
            if (devType == null)
                return null;
            if (devType.GetOutputSoundCodec != null)
                return new DynamicOutputSoundCodec();
            if ((devType.SupportedOutputSoundCodec & RealTimeFrameProviding.OutputSoundCodec.G711) != 0)
                return new G711AOutputSoundCodec();
            return null;
        }

        public OutputSoundCodec GetOutputSoundCodec(ConnectionParameters connectionParameters)
        {
            return GetDevType()?.GetOutputSoundCodec?.Invoke(connectionParameters);
        }

        private DevType_RegInfo GetDevType()
        {
            PluginRegistryContainer.Container.DevTypes.TryGetValue(DevTypeId, out DevType_RegInfo devType);
            return devType;
        }
    }
}
