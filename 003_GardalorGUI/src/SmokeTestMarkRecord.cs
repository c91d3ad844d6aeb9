using System;
using System.Linq;

namespace Gardalor.GUI
{
    /// <summary>
    /// Код сессии клиента, запущенного автоматическим smoke-тестом (аргумент командной строки).
    /// </summary>
    public class SmokeTestMarkRecord
    {
        private const string SessionCodeArgumentPrefix = "-smokeTestSession=";

        public static SmokeTestMarkRecord Instance { get; } = new SmokeTestMarkRecord(
            Environment.GetCommandLineArgs()
                .Where(argument => argument.StartsWith(SessionCodeArgumentPrefix, StringComparison.OrdinalIgnoreCase))
                .Select(argument => argument.Substring(SessionCodeArgumentPrefix.Length))
                .FirstOrDefault());

        public SmokeTestMarkRecord(string clientSessionCode)
        {
            ClientSessionCode = clientSessionCode;
        }

        public string ClientSessionCode { get; }
    }
}
