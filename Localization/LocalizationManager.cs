using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;

namespace Localization
{
    public sealed class LocalizationManager
    {
        private static readonly CultureInfo DefaultLanguage = new CultureInfo("en-US");

        private readonly ConcurrentDictionary<string, Dictionary<string, string>> _maps =
            new ConcurrentDictionary<string, Dictionary<string, string>>();

        private LocalizationManager(ILocalizationProvider localizationProvider)
        {
            LocalizationProvider = localizationProvider;
        }

        public static LocalizationManager Instance { get; } =
            new LocalizationManager(new LanguageFileLocalizationProvider());

        public ILocalizationProvider LocalizationProvider { get; }

        public CultureInfo CurrentLanguage
        {
            get { return LocalizationProvider.CurrentLanguage; }
        }

        public bool IsRussian
        {
            get { return CurrentLanguage.TwoLetterISOLanguageName == "ru"; }
        }

        public string Translate(string key)
        {
            if (string.IsNullOrEmpty(key))
                return key;

            string text;
            if (GetMap(CurrentLanguage).TryGetValue(key, out text) || GetMap(DefaultLanguage).TryGetValue(key, out text))
                return text;

            return key;
        }

        private Dictionary<string, string> GetMap(CultureInfo language)
        {
            return _maps.GetOrAdd(language.Name, name => LocalizationProvider.GetLanguageLocalizationMap(language));
        }
    }
}
