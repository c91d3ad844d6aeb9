using System;
using System.Reflection;

namespace Gardalor.GUI
{
    public static class SettingsManager
    {
        public static bool IsMacroscopServer { get; set; }

        public static bool IsConfiguratorRunning
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly();
                return assembly != null
                       && assembly.GetName().Name.IndexOf("Configurator", StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }
    }
}
