using System;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// Инициатор события, созданного подсистемой, а не пользователем.
    /// </summary>
    [Serializable]
    [GardalorSerializable]
    public class SystemEventInitiator : EventInitiator
    {
        public SystemEventInitiator(Guid initiatorId, SubSystemTypes subSystem, bool isRemote, bool isAutomatic)
        {
            InitiatorId = initiatorId;
            SubSystem = subSystem;
            IsRemote = isRemote;
            IsAutomatic = isAutomatic;
        }

        public Guid InitiatorId { get; }

        public SubSystemTypes SubSystem { get; }

        public bool IsRemote { get; }

        public bool IsAutomatic { get; }
    }
}
