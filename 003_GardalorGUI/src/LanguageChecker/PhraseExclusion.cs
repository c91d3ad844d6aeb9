/*
 * Passes when no more than the given number of strings contain the phrase. With a limit of 30, 30
 * matches pass and 31 fail.
 */
using System.Collections.Generic;

namespace Gardalor.GUI.LanguageChecker
{
    internal class PhraseExclusion : PhraseCountPattern
    {
        public PhraseExclusion(string phrase, int maxAllowedPhrasesInText) : base(phrase, maxAllowedPhrasesInText)
        {
        }

        public override bool IsValid(IEnumerable<string> inspectedStrings)
        {
            return GetPhrasesCount(inspectedStrings) <= PhrasesCountInText;
        }
    }
}
