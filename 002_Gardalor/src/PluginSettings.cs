using System;

namespace Gardalor
{
    [Serializable]
    [GardalorSerializable]
    public class PluginSettings
    {
    }
}
