using System;

namespace Gardalor
{
    [Serializable]
    [GardalorSerializable]
    public struct PluginSettings
    {
        public object channelSpecificSettings;
        public object generalSettings;
    }
}
