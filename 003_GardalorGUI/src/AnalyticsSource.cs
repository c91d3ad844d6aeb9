using System;
using System.Collections.Generic;

namespace Gardalor.GUI
{
    /// <summary>
    /// Источник описаний модулей аналитики: сервер текущего подключения.
    /// </summary>
    internal class AnalyticsSource
    {
        private readonly IServerProperty _serverProperty;

        private AnalyticsSource(IServerProperty serverProperty)
        {
            _serverProperty = serverProperty;
        }

        public static AnalyticsSource GetCurrent()
        {
            return new AnalyticsSource(MacroscopeManager.GetCurrentConnection().GetServerProperty());
        }

        public Dictionary<Guid, string> GetAnalyticsNames()
        {
            return _serverProperty.GetAnalyticsNames();
        }
    }
}
