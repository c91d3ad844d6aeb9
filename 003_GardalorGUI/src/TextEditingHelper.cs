/*
 * Upper-cases the first character using current culture rules and keeps the rest unchanged; null
 * or empty input returns an empty string.
 */
namespace Gardalor.GUI
{
    public static class TextEditingHelper
    {
        #region Public Methods

        public static string UppercaseFirst(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }

            return char.ToUpper(s[0]) + s.Substring(1);
        }

        #endregion
    }
}
