using System;

namespace Gardalor.RealTimeFrameProviding
{
    public static class CoreEventController
    {
        public static event Action<CoreEvent> CoreEventGenerated;

        public static void GenerateCoreEventOnServer(CoreEvent coreEvent)
        {
            if (coreEvent == null)
                throw new ArgumentNullException(nameof(coreEvent));

            var handler = CoreEventGenerated;
            if (handler == null)
            {
                Logger.Get("CoreEvents").LogWarning($"No server receives the event {((object)coreEvent.SystemEvent ?? coreEvent.RawEvent).GetType().Name}.");
                return;
            }

            handler(coreEvent);
        }
    }
}
