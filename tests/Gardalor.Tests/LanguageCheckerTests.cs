using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Gardalor.Config;
using Gardalor.GUI.LanguageChecker;
using Localization;
using Xunit;

namespace Gardalor.Tests
{
    public class LanguageCheckerTests
    {
        private static readonly CultureInfo English = new CultureInfo("en-US");
        private static readonly CultureInfo Russian = new CultureInfo("ru-RU");

        private class InstalledLanguages : ILocalizationProvider
        {
            private readonly Dictionary<CultureInfo, Dictionary<string, string>> _maps;

            public InstalledLanguages(Dictionary<CultureInfo, Dictionary<string, string>> maps)
            {
                _maps = maps;
            }

            public IEnumerable<CultureInfo> AvailableLanguages => _maps.Keys;

            public CultureInfo CurrentLanguage { get; set; }

            public Dictionary<string, string> GetLanguageLocalizationMap(CultureInfo language) => _maps[language];
        }

        private static Dictionary<string, string> Translation(int archivePhrases, int videoPhrases)
        {
            return Enumerable.Range(0, archivePhrases).Select(i => "Open the archive " + i)
                .Concat(Enumerable.Range(0, videoPhrases).Select(i => "Export video " + i))
                .ToDictionary(text => text.Replace(' ', '.'), text => text);
        }

        private static string Check(CultureInfo allowed, Dictionary<string, string> englishMap, CultureInfo current, out bool canRun)
        {
            var checker = new LanguageChecker(new InstalledLanguages(new Dictionary<CultureInfo, Dictionary<string, string>> { { English, englishMap } }),
                new TranslationDataValidator(), allowed);
            string raised = "none";
            checker.LanguageNotSupported += l => raised = "not supported " + l.Name;
            checker.LanguageFileCorrupted += l => raised = "corrupted " + l.Name;
            checker.LanguageMustBeChanged += l => raised = "must change to " + l.Name;
            canRun = checker.CanRunApplication(current);
            return raised;
        }

        [Fact]
        public void AllowedLanguageRunsOnlyWhenInstalledIntactAndCurrent()
        {
            Assert.Equal("none", Check(English, Translation(70, 20), English, out bool canRun));
            Assert.True(canRun);

            Assert.Equal("not supported ru-RU", Check(Russian, Translation(70, 20), English, out canRun));
            Assert.False(canRun);

            Assert.Equal("corrupted en-US", Check(English, Translation(69, 20), English, out canRun));
            Assert.False(canRun);

            Assert.Equal("must change to en-US", Check(English, Translation(70, 20), Russian, out canRun));
            Assert.False(canRun);
        }

        [Fact]
        public void MultiLanguageLicenceRunsInAnyLanguage()
        {
            Assert.Equal("none", Check(LicLanguageHelper.MultiLanguage, new Dictionary<string, string>(), Russian, out bool canRun));
            Assert.True(canRun);
        }
    }
}
