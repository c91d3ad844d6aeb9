using System;

namespace Gardalor.Email
{
    public static class MailServiceFinder
    {
        public static MailService ToMailService(this string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return MailService.Other;
            }

            var domain = address.Substring(address.LastIndexOf('@') + 1).Trim().ToLowerInvariant();
            if (domain == "gmail.com" || domain == "googlemail.com")
            {
                return MailService.Gmail;
            }

            if (domain == "ya.ru" || domain.StartsWith("yandex.", StringComparison.Ordinal))
            {
                return MailService.Yandex;
            }

            return MailService.Other;
        }
    }
}
