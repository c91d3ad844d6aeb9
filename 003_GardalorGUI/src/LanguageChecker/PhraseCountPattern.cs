/*
 * Base for checks that count how many inspected strings contain a phrase and compare that count
 * with a threshold. Subclasses decide whether the threshold is a minimum or a maximum.
 */
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.GUI.LanguageChecker
{
    internal abstract class PhraseCountPattern
    {
        protected readonly int PhrasesCountInText;
        protected readonly string Phrase;

        protected PhraseCountPattern(string phrase, int phrasesCountInText)
        {
            Phrase = phrase;
            PhrasesCountInText = phrasesCountInText;
        }

        public abstract bool IsValid(IEnumerable<string> inspectedStrings);

        protected int GetPhrasesCount(IEnumerable<string> inspectedStrings)
        {
            // Counts strings, not occurrences, so a string with the phrase twice adds one.
            // Contains is ordinal and case-sensitive, so "Archive" does not match "archive".
            return inspectedStrings.Count(value => value.Contains(Phrase));
        }
    }
}
