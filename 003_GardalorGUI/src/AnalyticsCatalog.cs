using System;
using System.Collections.Generic;

namespace Gardalor.GUI
{
    /// <summary>
    /// Каталог модулей аналитики: названия по идентификаторам из источника.
    /// </summary>
    internal static class AnalyticsCatalog
    {
        public static Dictionary<Guid, string> GetNamesByGuid(AnalyticsSource source)
        {
            return new Dictionary<Guid, string>(source.GetAnalyticsNames());
        }
    }
}
