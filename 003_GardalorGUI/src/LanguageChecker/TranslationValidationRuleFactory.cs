using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Gardalor.GUI.LanguageChecker
{
    internal class TranslationValidationRuleFactory
    {
        private readonly List<TranslationDataValidationRule> _rules = new List<TranslationDataValidationRule>
        {
            new TranslationDataValidationRuleEn(),
            new TranslationDataValidationRuleEs(),
            new TranslationDataValidationRuleFr(),
            new TranslationDataValidationRulePl(),
            new TranslationDataValidationRuleRu(),
            new TranslationDataValidationRuleSk(),
            new TranslationDataValidationRuleTr()
        };

        public bool TryGetLanguageValidationRule(CultureInfo language, out TranslationDataValidationRule rule)
        {
            rule = _rules.FirstOrDefault(r => r.Language.Equals(language));
            return rule != null;
        }
    }
}
