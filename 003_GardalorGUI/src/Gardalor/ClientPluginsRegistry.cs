using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Gardalor
{
    public sealed class ClientPluginsRegistry
    {
        private static readonly object InstanceLock = new object();
        private static ClientPluginsRegistry _instance;

        public ClientPluginsRegistry(string pluginsFolder)
        {
            MenuItems = new Dictionary<Guid, ClientPluginDescriptions.MenuItemDescription>();
            ForEachMenuItemType(pluginsFolder, typeof(IClientPluginMenuItem), AddMenuItem);
        }

        public Dictionary<Guid, ClientPluginDescriptions.MenuItemDescription> MenuItems { get; }

        public static ClientPluginsRegistry GetInstance()
        {
            lock (InstanceLock)
            {
                return _instance ?? (_instance = new ClientPluginsRegistry(
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins")));
            }
        }

        /// <summary>
        /// Hands each creatable type of the folder's libraries that is a menu item of the given kind to addMenuItem;
        /// a library that fails to load or to add its items is logged and skipped.
        /// </summary>
        internal static void ForEachMenuItemType(string pluginsFolder, Type menuItemType, Action<Type> addMenuItem)
        {
            if (!Directory.Exists(pluginsFolder))
                return;

            foreach (var file in Directory.GetFiles(pluginsFolder, "*.dll"))
            {
                try
                {
                    foreach (var type in Assembly.LoadFrom(file).GetExportedTypes())
                    {
                        if (!type.IsAbstract && menuItemType.IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                            addMenuItem(type);
                    }
                }
                catch (Exception ex)
                {
                    ex.LogAsWarn("Failed to load the client plug-in " + file);
                }
            }
        }

        private void AddMenuItem(Type type)
        {
            var item = (IClientPluginMenuItem)Activator.CreateInstance(type);
            MenuItems[type.GUID] = new ClientPluginDescriptions.MenuItemDescription(type, item.AttachedPluginIds?.ToList());
        }
    }
}
