using System;
using System.Collections.Generic;
using System.IO;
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
            if (!Directory.Exists(pluginsFolder))
            {
                return;
            }

            foreach (var file in Directory.GetFiles(pluginsFolder, "*.dll"))
            {
                try
                {
                    var assembly = Assembly.LoadFrom(file);
                    var moduleId = assembly.GetCustomAttribute<GuidAttribute>();
                    foreach (var type in assembly.GetExportedTypes())
                    {
                        if (!type.IsAbstract && typeof(ClientMenuItem).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                        {
                            MenuItems[type.GUID] = new MenuItemInfo(type, moduleId == null ? null : new List<Guid> { new Guid(moduleId.Value) });
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.LogAsWarn("Failed to load the modules of " + file);
                }
            }
        }

        public Dictionary<Guid, MenuItemInfo> MenuItems { get; }
    }
}
