using System.Diagnostics;

namespace Gardalor.GUI
{
    public static class ConfiguratorProcessChecker
    {
        private const string ConfiguratorProcessName = "Configurator";

        public static bool IsConfiguratorRunning => Process.GetProcessesByName(ConfiguratorProcessName).Length > 0;

        /// <summary>
        /// Считать ли отладочную статистику просмотрщиков, когда запущен конфигуратор.
        /// </summary>
        public static bool AreDebugInfoCalculated { get; set; }
    }
}
