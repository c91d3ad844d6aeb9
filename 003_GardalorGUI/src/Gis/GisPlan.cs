using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.GUI.Gis.OverlaysProvider;

namespace Gardalor.Gis
{
    [Serializable]
    public class GisPlan
    {
        public List<GisObject> Objects { get; set; } = new List<GisObject>();

        /// <summary>
        /// Объекты карты, каналы которых есть в конфигурации пользователя.
        /// </summary>
        public List<GisObject> GetAllSecObjectsFromGisPlan(ObjectIdPlanIdProvider objectIdPlanIdProvider)
        {
            if (objectIdPlanIdProvider == null)
                throw new ArgumentNullException(nameof(objectIdPlanIdProvider));

            return Objects.Where(gisObject => objectIdPlanIdProvider.TryGetPlanId(GetChannelId(gisObject), out _)).ToList();
        }

        private static Guid GetChannelId(GisObject gisObject)
        {
            switch (gisObject)
            {
                case CameraObject camera:
                    return camera.ChannelId;
                case IoObject io:
                    return io.ChannelId;
                default:
                    return Guid.Empty;
            }
        }
    }
}
