/*
 * Validation rule for es-ES: at least 40 strings must contain "archivo" and 30 must contain
 * "vídeo". The accented spelling must match exactly, because matching is ordinal.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Gardalor.GUI.LanguageChecker
{
    internal class TranslationDataValidationRuleEs : TranslationDataValidationRule
    {
        public override CultureInfo Language => new CultureInfo("es-ES");

        protected override List<PhraseCountPattern> Patterns => new List<PhraseCountPattern>()
        {
            new PhraseInclusion("archivo", 40),
            new PhraseInclusion("vídeo", 30)
        };
    }
}
