/*
 * Validation rule for pl-PL: at least 40 strings must contain "archiwizacja" and 30 must contain
 * "wideo". Patterns builds a new list each time it is read.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Gardalor.GUI.LanguageChecker
{
    internal class TranslationDataValidationRulePl : TranslationDataValidationRule
    {
        public override CultureInfo Language => new CultureInfo("pl-PL");

        protected override List<PhraseCountPattern> Patterns => new List<PhraseCountPattern>()
        {
            new PhraseInclusion("archiwizacja", 40),
            new PhraseInclusion("wideo", 30)
        };
    }
}
