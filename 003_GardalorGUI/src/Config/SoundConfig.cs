using System;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class SoundConfig
    {
        public bool PlaySoundOnlyForActiveChannel;

        public OutputSoundButtonMode OutputSoundButtonMode;

        public Guid? PreferedDeviceId;
    }
}
