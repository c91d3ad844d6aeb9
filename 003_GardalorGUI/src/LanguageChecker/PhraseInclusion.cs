/*
 * Passes when at least the given number of strings contain the phrase. With a minimum of 70, 69
 * matching strings fail and 70 pass.
 */
using System.Collections.Generic;

namespace Gardalor.GUI.LanguageChecker
{
    internal class PhraseInclusion : PhraseCountPattern
    {
        public PhraseInclusion(string phrase, int minInclusionPhrasesInText) : base(phrase, minInclusionPhrasesInText)
        {
        }

        public override bool IsValid(IEnumerable<string> inspectedStrings)
        {
            return GetPhrasesCount(inspectedStrings) >= PhrasesCountInText;
        }
    }
}
