using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.GUI.Gis.OverlaysProvider
{
    /// <summary>
    /// Объект конфигурации (узел дерева каналов), которому принадлежит канал объекта карты.
    /// Каналов, которых нет в конфигурации пользователя, провайдер не знает.
    /// </summary>
    public sealed class ObjectIdPlanIdProvider
    {
        private readonly Dictionary<Guid, Guid> _planIdsByChannelId = new Dictionary<Guid, Guid>();

        public ObjectIdPlanIdProvider(ChannelsConfig channelsConfig)
        {
            if (channelsConfig == null)
                throw new ArgumentNullException(nameof(channelsConfig));

            if (channelsConfig.RootSecObject != null)
                Fill(channelsConfig.RootSecObject);
        }

        public bool TryGetPlanId(Guid channelId, out Guid planId)
        {
            return _planIdsByChannelId.TryGetValue(channelId, out planId);
        }

        private void Fill(SecObject secObject)
        {
            foreach (SecChannel channel in secObject.channels)
                _planIdsByChannelId[channel.Id] = secObject.Id;

            foreach (SecObject childObject in secObject.childObjects)
                Fill(childObject);
        }
    }
}
