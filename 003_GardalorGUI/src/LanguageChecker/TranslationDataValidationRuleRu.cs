/*
 * Validation rule for ru-RU: at least 100 strings must contain "архив" and 50 must contain
 * "видео". No more than 30 may contain the English "archive" or "video", which rejects a largely
 * untranslated file.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Gardalor.GUI.LanguageChecker
{
    internal class TranslationDataValidationRuleRu : TranslationDataValidationRule
    {
        public override CultureInfo Language => new CultureInfo("ru-RU");

        protected override List<PhraseCountPattern> Patterns => new List<PhraseCountPattern>()
        {
            new PhraseInclusion("архив", 100),
            new PhraseInclusion("видео", 50),
            new PhraseExclusion("archive", 30),
            new PhraseExclusion("video", 30)
        };
    }
}
