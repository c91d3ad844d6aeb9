using System;

namespace Gardalor.GUI
{
    [Serializable]
    [GardalorSerializable]
    public class PluginVisualizerParams
    {
    }
}
