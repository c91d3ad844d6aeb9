/*
 * Pairs a language-check failure flag with its error message; in this class both are set only by
 * the constructor.
 */
namespace Gardalor.GUI
{
    internal class LanguageCheckResult
    {
        public bool CheckFail { get; private set; }

        public string ErrorMessage { get; private set; }

        public LanguageCheckResult(bool checkFail, string errorMessage)
        {
            this.CheckFail = checkFail;
            this.ErrorMessage = errorMessage;
        }
    }
}
