using System;
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.IpDevices.Registration
{
    public sealed class PluginRegistryContainer
    {
        public static PluginRegistryContainer Container { get; } = new PluginRegistryContainer();

        public Dictionary<Guid, DevType_RegInfo> DevTypes { get; } = new Dictionary<Guid, DevType_RegInfo>();
    }
}
