using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.RealTimeFrameProviding
{
    public class UserEventController
    {
        private readonly List<EventDescription> _eventDescriptions;

        public UserEventController(List<EventDescription> eventDescriptions)
        {
            _eventDescriptions = eventDescriptions ?? throw new ArgumentNullException(nameof(eventDescriptions));
        }

        public void RemoveForbiddenEventsForUserGroup(UserGroup userGroup)
        {
            if (userGroup == null)
                return;

            lock (_eventDescriptions)
            {
                _eventDescriptions.RemoveAll(description => userGroup.ForbiddenEventIds.Contains(description.Id));
            }
        }
    }
}
