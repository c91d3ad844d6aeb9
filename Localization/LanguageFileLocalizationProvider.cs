using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Localization
{
    /// <summary>
    /// Reads the language files embedded in this assembly as "Languages.{culture}.lang".
    /// Each line is "key&lt;TAB&gt;text"; the text may hold \n, \t and \\ escapes.
    /// </summary>
    public class LanguageFileLocalizationProvider : ILocalizationProvider
    {
        private const string ResourcePrefix = "Languages.";
        private const string ResourceSuffix = ".lang";

        private readonly Assembly _assembly = typeof(LanguageFileLocalizationProvider).Assembly;
        private readonly Dictionary<string, string> _resourceNamesByCulture;
        private CultureInfo _currentLanguage = new CultureInfo("en-US");

        public LanguageFileLocalizationProvider()
        {
            _resourceNamesByCulture = _assembly.GetManifestResourceNames()
                .Where(name => name.StartsWith(ResourcePrefix, StringComparison.Ordinal)
                               && name.EndsWith(ResourceSuffix, StringComparison.Ordinal))
                .ToDictionary(
                    name => name.Substring(ResourcePrefix.Length, name.Length - ResourcePrefix.Length - ResourceSuffix.Length),
                    name => name,
                    StringComparer.OrdinalIgnoreCase);
        }

        public IEnumerable<CultureInfo> AvailableLanguages
        {
            get { return _resourceNamesByCulture.Keys.Select(name => new CultureInfo(name)).ToList(); }
        }

        public CultureInfo CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                _currentLanguage = value;
            }
        }

        public Dictionary<string, string> GetLanguageLocalizationMap(CultureInfo language)
        {
            if (language == null)
                throw new ArgumentNullException(nameof(language));

            var map = new Dictionary<string, string>();

            string resourceName;
            if (!_resourceNamesByCulture.TryGetValue(language.Name, out resourceName))
                return map;

            using (var stream = _assembly.GetManifestResourceStream(resourceName))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var tabIndex = line.IndexOf('\t');
                    if (tabIndex <= 0)
                        continue;

                    var key = line.Substring(0, tabIndex).Trim();
                    map[key] = Unescape(line.Substring(tabIndex + 1));
                }
            }

            return map;
        }

        private static string Unescape(string text)
        {
            if (text.IndexOf('\\') < 0)
                return text;

            var result = new StringBuilder(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (c != '\\' || i == text.Length - 1)
                {
                    result.Append(c);
                    continue;
                }

                var next = text[++i];
                switch (next)
                {
                    case 'n':
                        result.Append('\n');
                        break;
                    case 't':
                        result.Append('\t');
                        break;
                    case '\\':
                        result.Append('\\');
                        break;
                    default:
                        result.Append(c).Append(next);
                        break;
                }
            }

            return result.ToString();
        }
    }
}
