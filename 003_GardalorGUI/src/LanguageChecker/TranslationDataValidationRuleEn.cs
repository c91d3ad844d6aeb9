/*
 * Validation rule for en-US: at least 70 strings must contain "archive" and at least 20 must
 * contain "video". Patterns builds a new list on each access.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Gardalor.GUI.LanguageChecker
{
    internal class TranslationDataValidationRuleEn : TranslationDataValidationRule
    {
        public override CultureInfo Language => new CultureInfo("en-US");

        protected override List<PhraseCountPattern> Patterns => new List<PhraseCountPattern>()
        {
            new PhraseInclusion("archive", 70),
            new PhraseInclusion("video", 20)
        };
    }
}
