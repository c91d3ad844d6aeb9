/*
 * Validation rule for fr-FR: at least 40 strings must contain "archivage" and 30 must contain
 * "vidéo". The accented spelling must match exactly, because matching is ordinal.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Gardalor.GUI.LanguageChecker
{
    internal class TranslationDataValidationRuleFr : TranslationDataValidationRule
    {
        public override CultureInfo Language => new CultureInfo("fr-FR");

        protected override List<PhraseCountPattern> Patterns => new List<PhraseCountPattern>()
        {
            new PhraseInclusion("archivage", 40),
            new PhraseInclusion("vidéo", 30)
        };
    }
}
