/*
 * Decides whether the application may run in the current UI language, based on a single allowed
 * language. It checks that the localization provider offers that language, that its strings pass
 * the translation validator, and that it matches the current language. Each failure is reported
 * through one of three events, and the method then returns false. Handlers must be attached before
 * calling CanRunApplication, because the events are raised synchronously during the call.
 */
using System.Globalization;
using System.Linq;
using Gardalor.Config;
using Localization;

namespace Gardalor.GUI.LanguageChecker
{
    public class LanguageChecker
    {
        private readonly CultureInfo _allowedLanguage;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ITranslationDataValidator _translationDataValidator;

        public LanguageChecker(ILocalizationProvider localizationProvider,
            ITranslationDataValidator translationDataValidator, CultureInfo allowedLanguage)
        {
            _localizationProvider = localizationProvider;
            _allowedLanguage = allowedLanguage;
            _translationDataValidator = translationDataValidator;
        }

        public bool CanRunApplication(CultureInfo currentLanguage)
        {
            // When the allowed language is the multi-language value, every check is skipped and
            // any current language is accepted.
            if (_allowedLanguage.Equals(LicLanguageHelper.MultiLanguage))
            {
                return true;
            }

            // The mismatch is computed here but acted on last. A missing or corrupt language file
            // is therefore reported before a mismatch, and at most one event fires per call.
            bool languageMustBeChanged = !_allowedLanguage.Equals(currentLanguage);

            if (!_localizationProvider.AvailableLanguages.ToList().Contains(_allowedLanguage))
            {
                RaiseLanguageNotSupported(_allowedLanguage);

                return false;
            }

            // Only the localized values are validated and the keys are dropped. For example, with
            // en-US allowed, fewer than 70 strings containing "archive" make validation fail.
            var localizedStrings = _localizationProvider.GetLanguageLocalizationMap(_allowedLanguage).Values.ToList();
            if (!_translationDataValidator.IsTranslationDataValid(localizedStrings, _allowedLanguage))
            {
                RaiseLanguageFileCorrupted(_allowedLanguage);

                return false;
            }

            if (languageMustBeChanged)
            {
                RaiseLanguageMustBeChanged(_allowedLanguage);

                return false;
            }

            return true;
        }

        public event System.Action<CultureInfo> LanguageMustBeChanged; 
        public event System.Action<CultureInfo> LanguageNotSupported;
        public event System.Action<CultureInfo> LanguageFileCorrupted;

        private void RaiseLanguageMustBeChanged(CultureInfo language)
        {
            LanguageMustBeChanged?.Invoke(language);
        }

        private void RaiseLanguageNotSupported(CultureInfo language)
        {
            LanguageNotSupported?.Invoke(language);
        }

        private void RaiseLanguageFileCorrupted(CultureInfo language)
        {
            LanguageFileCorrupted?.Invoke(language);
        }
    }
}
