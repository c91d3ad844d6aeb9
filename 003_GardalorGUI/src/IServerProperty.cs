using System;
using System.Collections.Generic;

namespace Gardalor.GUI
{
    /// <summary>
    /// Свойства сервера подключения: его модули аналитики.
    /// </summary>
    public interface IServerProperty
    {
        /// <summary>
        /// Модули аналитики, события которых сервер ищет в архиве.
        /// </summary>
        List<Guid> GetAnalyticsSupportedEventsInArchive();

        /// <summary>
        /// Названия модулей аналитики сервера по их идентификаторам.
        /// </summary>
        Dictionary<Guid, string> GetAnalyticsNames();
    }
}
