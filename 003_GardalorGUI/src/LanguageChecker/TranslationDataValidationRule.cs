/*
 * Groups phrase-count patterns for one language. A rule passes only if every pattern passes, and
 * an empty pattern list passes because All returns true on an empty sequence.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Gardalor.GUI.LanguageChecker
{
    internal abstract class TranslationDataValidationRule
    {
        public abstract CultureInfo Language { get; }
        protected abstract List<PhraseCountPattern> Patterns { get; }

        public bool CheckRule(IEnumerable<string> inspectedStrings)
        {
            return Patterns.All(patternValidation => patternValidation.IsValid(inspectedStrings));
        }
    }
}
