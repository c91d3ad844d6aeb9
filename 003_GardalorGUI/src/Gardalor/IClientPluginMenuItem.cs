using System;
using System.Collections.Generic;
using Gardalor.GUI;

namespace Gardalor
{
    public interface IClientPluginMenuItem
    {
        string Name { get; }

        IEnumerable<Guid> AttachedPluginIds { get; }

        bool HasActivePlugins(IPluginClientToolSet pluginClientToolSet);

        void ShowWindow(IPluginClientToolSet pluginClientToolSet);
    }
}
