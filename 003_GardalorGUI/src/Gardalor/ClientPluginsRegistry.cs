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
            if (!Directory.Exists(pluginsFolder))
                return;

            foreach (var file in Directory.GetFiles(pluginsFolder, "*.dll"))
            {
                try
                {
                    foreach (var type in Assembly.LoadFrom(file).GetExportedTypes())
                        TryAddMenuItem(type);
                }
                catch (Exception ex)
                {
                    ex.LogAsWarn("Failed to load the client plug-in " + file);
                }
            }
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

        private void TryAddMenuItem(Type type)
        {
            if (type.IsAbstract || !typeof(IClientPluginMenuItem).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                return;

            var item = (IClientPluginMenuItem)Activator.CreateInstance(type);
            MenuItems[type.GUID] = new ClientPluginDescriptions.MenuItemDescription(type, item.AttachedPluginIds?.ToList());
        }
    }
}
