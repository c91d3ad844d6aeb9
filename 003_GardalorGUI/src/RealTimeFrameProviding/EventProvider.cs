using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// Раздаёт подписчикам системные события, которые присылает сервер.
    /// </summary>
    public static class EventProvider
    {
        private static readonly Dictionary<Guid, EventHandler<NewChannelEventEventArgs>> Subscribers =
            new Dictionary<Guid, EventHandler<NewChannelEventEventArgs>>();

        public static void SubscribeSystemEvent(Guid subscriberId, EventHandler<NewChannelEventEventArgs> handler)
        {
            lock (Subscribers)
            {
                Subscribers[subscriberId] = handler;
            }
        }

        public static void SubscribeSystemEvent(Guid subscriberId, Type eventType, EventHandler<NewChannelEventEventArgs> handler)
        {
            SubscribeSystemEvent(subscriberId, (sender, args) =>
            {
                if (eventType.IsInstanceOfType((object)args.ChEvent.SystemEvent ?? args.ChEvent.RawEvent))
                    handler(sender, args);
            });
        }

        public static void UnsubscribeSystemEvent(Guid subscriberId)
        {
            lock (Subscribers)
            {
                Subscribers.Remove(subscriberId);
            }
        }

        public static void RaiseSystemEvent(CoreEvent coreEvent)
        {
            List<EventHandler<NewChannelEventEventArgs>> handlers;
            lock (Subscribers)
            {
                handlers = Subscribers.Values.ToList();
            }

            var args = new NewChannelEventEventArgs(coreEvent);
            foreach (var handler in handlers)
            {
                handler(null, args);
            }
        }
    }
}
