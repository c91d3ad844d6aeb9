/*
 * Validation rule for sk-SK: at least 40 strings must contain "archívu" and 30 must contain
 * "video". Patterns builds a new list each time it is read.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Gardalor.GUI.LanguageChecker
{
    internal class TranslationDataValidationRuleSk : TranslationDataValidationRule
    {
        public override CultureInfo Language => new CultureInfo("sk-SK");

        protected override List<PhraseCountPattern> Patterns => new List<PhraseCountPattern>()
        {
            new PhraseInclusion("archívu", 40),
            new PhraseInclusion("video", 30)
        };
    }
}
