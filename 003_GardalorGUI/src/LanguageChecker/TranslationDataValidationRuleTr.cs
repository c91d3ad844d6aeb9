/*
 * Validation rule for tr-TR: at least 40 strings must contain "arşiv" and 30 must contain "video".
 * The dotless and cedilla letters must match exactly, because matching is ordinal.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Gardalor.GUI.LanguageChecker
{
    internal class TranslationDataValidationRuleTr : TranslationDataValidationRule
    {
        public override CultureInfo Language => new CultureInfo("tr-TR");

        protected override List<PhraseCountPattern> Patterns => new List<PhraseCountPattern>()
        {
            new PhraseInclusion("arşiv", 40),
            new PhraseInclusion("video", 30)
        };
    }
}
