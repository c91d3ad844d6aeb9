using System.Globalization;
using Localization;

namespace Gardalor.GUI.Main
{
    public static class ClientConfigLanguageProvider
    {
        public static void ChangeCurrentLanguage(CultureInfo language)
        {
            LocalizationManager.Instance.LocalizationProvider.CurrentLanguage = language;
        }
    }
}
