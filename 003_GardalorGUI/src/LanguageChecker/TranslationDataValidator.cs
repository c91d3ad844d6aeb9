/*
 * Looks up the validation rule for a language through TranslationValidationRuleFactory and applies
 * it to the localized strings. A language with no registered rule is treated as invalid rather
 * than as passing.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Gardalor.GUI.LanguageChecker
{
    public class TranslationDataValidator : ITranslationDataValidator
    {
        private readonly TranslationValidationRuleFactory _translationValidationRuleFactory =
            new TranslationValidationRuleFactory();

        public bool IsTranslationDataValid(List<string> inspectedStrings, CultureInfo language)
        {
            TranslationDataValidationRule validationRule;
            if (!_translationValidationRuleFactory.TryGetLanguageValidationRule(language, out validationRule))
            {
                return false;
            }

            return validationRule.CheckRule(inspectedStrings);
        }
    }
}
