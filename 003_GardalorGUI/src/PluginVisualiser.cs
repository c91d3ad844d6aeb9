using System;

namespace Gardalor.GUI
{
    /// <summary>
    /// Визуализатор модуля аналитики, подключённого к каналу.
    /// </summary>
    public class PluginVisualiser
    {
        public PluginVisualiser(Guid pluginId)
        {
            PluginId = pluginId;
        }

        public Guid PluginId { get; }
    }
}
