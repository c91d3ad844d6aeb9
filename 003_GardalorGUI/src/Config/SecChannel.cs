using System;
using System.Collections.Generic;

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

        public bool UseAlternativeStreams { get; set; }

        public Dictionary<StreamTypes, StreamSettings> StreamsSettings { get; set; } = new Dictionary<StreamTypes, StreamSettings>();

        public RotationModes ArchiveRotationMode { get; set; }

        public Guid DevTypeId { get; set; }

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
    }
}
