using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Gardalor;

namespace GUIcommon.PluginDLL
{
    /// <summary>
    /// Пункты меню модулей (ClientMenuItem) из библиотек папки модулей; пункт привязан к модулю своей библиотеки (её Guid).
    /// </summary>
    public class PluginLoader
    {
        public class MenuItemInfo
        {
            public MenuItemInfo(Type menuItemType, List<Guid> attachedModuleIds)
            {
                MenuItemType = menuItemType;
                AttachedModuleIds = attachedModuleIds;
            }

            public Type MenuItemType { get; }

            public List<Guid> AttachedModuleIds { get; }
        }

        public PluginLoader(string pluginsFolder)
        {
            MenuItems = new Dictionary<Guid, MenuItemInfo>();
            ClientPluginsRegistry.ForEachMenuItemType(pluginsFolder, typeof(ClientMenuItem), type =>
            {
                var moduleId = type.Assembly.GetCustomAttribute<GuidAttribute>();
                MenuItems[type.GUID] = new MenuItemInfo(type, moduleId == null ? null : new List<Guid> { new Guid(moduleId.Value) });
            });
        }

        public Dictionary<Guid, MenuItemInfo> MenuItems { get; }
    }
}
