using System;
using System.Linq;

namespace Gardalor.Util
{
    public static class TimeZoneInfoExtensions
    {
        /// <summary>
        /// Сокращение часового пояса: первые буквы слов его стандартного имени ("Russian Standard Time" -> "RST"),
        /// для UTC - "UTC".
        /// </summary>
        public static string GetTimeZoneAbbreviation(this TimeZoneInfo timeZone)
        {
            if (timeZone.Id == TimeZoneInfo.Utc.Id)
            {
                return "UTC";
            }

            var words = timeZone.StandardName.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries);
            return new string(words.Where(word => char.IsLetter(word[0])).Select(word => char.ToUpperInvariant(word[0])).ToArray());
        }
    }
}
