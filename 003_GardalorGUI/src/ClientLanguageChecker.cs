/*
 * Decides whether the current interface language lets the application run. The constructor hooks
 * three events of the inner checker to handlers that build a localized message and log it. Check
 * then passes the current language to the checker and wraps the outcome, together with whatever
 * message a handler stored, in a LanguageCheckResult.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Gardalor.GUI.LanguageChecker;
using Gardalor.GUI.Main;
using Localization;
using Strings = Localization.Strings;

namespace Gardalor.GUI
{
    internal class ClientLanguageChecker
    {
        private readonly LanguageChecker.LanguageChecker _languageChecker;
        private string _errorMessage;

        public ClientLanguageChecker(CultureInfo allowedLanguage)
        {
            var localizationProvider = LocalizationManager.Instance.LocalizationProvider;
            var translationDataValidator = new TranslationDataValidator();
            _languageChecker =
                new LanguageChecker.LanguageChecker(localizationProvider, translationDataValidator, allowedLanguage);
            _languageChecker.LanguageMustBeChanged += OnLanguageMustBeChanged;
            _languageChecker.LanguageNotSupported += OnLanguageNotSupported;
            _languageChecker.LanguageFileCorrupted += OnLanguageFileCorrupted;
        }

        public LanguageCheckResult Check()
        {
            var language = LocalizationManager.Instance.LocalizationProvider.CurrentLanguage;
            // The message comes from whichever handler last ran. If none ran, it stays null.
            var succeeded = _languageChecker.CanRunApplication(language);
            // The first argument is the negation of succeeded, so it is true when the application
            // must not run.
            return new LanguageCheckResult(!succeeded, _errorMessage);
        }

        private void OnLanguageMustBeChanged(CultureInfo language)
        {
            // The configured language is switched to the required one before the message is built.
            // Because this case only needs a change, it is logged as info rather than as an error.
            ClientConfigLanguageProvider.ChangeCurrentLanguage(language);
            _errorMessage = string.Format(Strings.GUI.LanguageCheck.LanguageMustBeChangedMessage, language.NativeName);
            Logger.GetLogger().LogInfo(_errorMessage);
        }

        private void OnLanguageNotSupported(CultureInfo language)
        {
            // Only records and logs the message; unlike the must-change case, the configured
            // language is left as it is.
            _errorMessage = string.Format(Strings.GUI.LanguageCheck.LanguageNotSupportedMessage, language.NativeName);
            Logger.GetLogger().LogError(_errorMessage);
        }

        private void OnLanguageFileCorrupted(CultureInfo language)
        {
            _errorMessage = string.Format(Strings.GUI.LanguageCheck.LanguageFileCorruptedMessage, language.NativeName);
            Logger.GetLogger().LogError(_errorMessage);
        }
    }
}
