using System.Globalization;

namespace Gardalor.Config
{
    public static class LicLanguageHelper
    {
        public static readonly CultureInfo MultiLanguage = CultureInfo.InvariantCulture;
    }
}
