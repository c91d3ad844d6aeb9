using System;

namespace Gardalor.Config
{
    [Serializable]
    public enum ChannelDisplayModes
    {
        Default,
        Normal,
        Original,
        OnlyImage,
        PlayImage,
        Single,
        Freestyle,
        FishEyeCorrector
    }
}
