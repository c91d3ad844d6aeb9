using System.Reflection;
using Localization;

namespace Gardalor.GUI
{
    public static class GuiClientSettings
    {
        public static class Version
        {
            public static string Number => Assembly.GetExecutingAssembly().GetName().Version.ToString();

            public static string Instance => string.Empty;
        }

        public static class Product
        {
            public static string Title => Strings.Configurator.ConfigStorage.ClientName;

            public static string UpdateApplicationName => "ClientUpdater";
        }
    }
}
