using System.Collections.Generic;
using System.Globalization;

namespace Localization
{
    public interface ILocalizationProvider
    {
        IEnumerable<CultureInfo> AvailableLanguages { get; }

        CultureInfo CurrentLanguage { get; set; }

        Dictionary<string, string> GetLanguageLocalizationMap(CultureInfo language);
    }
}
