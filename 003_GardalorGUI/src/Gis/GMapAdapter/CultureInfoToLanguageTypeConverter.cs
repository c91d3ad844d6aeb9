using System.Globalization;
using GMap.NET;

namespace Gardalor.GUI.Gis.GMapAdapter
{
    public sealed class CultureInfoToLanguageTypeConverter
    {
        public LanguageType Convert(CultureInfo cultureInfo)
        {
            switch (cultureInfo?.TwoLetterISOLanguageName)
            {
                case "fr":
                    return LanguageType.French;
                case "pl":
                    return LanguageType.Polish;
                case "ru":
                    return LanguageType.Russian;
                case "sk":
                    return LanguageType.Slovak;
                case "es":
                    return LanguageType.Spanish;
                case "tr":
                    return LanguageType.Turkish;
                default:
                    return LanguageType.English;
            }
        }
    }
}
