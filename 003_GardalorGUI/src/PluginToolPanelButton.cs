using System;
using GUISDK;

namespace Gardalor.GUI
{
    internal class PluginToolPanelButton : ToolPanelButton
    {
        private readonly IClientPluginMenuItem _menuItem;
        private readonly IPluginClientToolSet _pluginClientToolSet;

        public PluginToolPanelButton(IClientPluginMenuItem menuItem, IPluginClientToolSet pluginClientToolSet)
            : base(menuItem.Name)
        {
            _menuItem = menuItem ?? throw new ArgumentNullException(nameof(menuItem));
            _pluginClientToolSet = pluginClientToolSet;
        }

        public void ShowWindow()
        {
            _menuItem.ShowWindow(_pluginClientToolSet);
        }
    }
}
