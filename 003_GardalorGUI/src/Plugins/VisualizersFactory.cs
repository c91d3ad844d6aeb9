using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.GUI;

namespace Gardalor.Plugins
{
    public static class VisualizersFactory
    {
        public static List<PluginVisualiser> Create(List<Guid> analystPlugins)
        {
            return analystPlugins.Distinct().Select(pluginId => new PluginVisualiser(pluginId)).ToList();
        }
    }
}
