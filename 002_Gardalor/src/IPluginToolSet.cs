using System;
using System.Collections.Generic;
using Gardalor.Archiving;

namespace Gardalor {
    public interface IPluginToolSet {
        ISecObjectDescription RootSecObjectDescription { get; }
        IArchiveEventsReader GetArchiveReader();
        Dictionary<Guid, Object> SendChannelsCommand(Guid pluginId, List<Guid> channelsId, Object cmdObj);
        void SetEventsHandler(Guid subscrId, Guid channelId, EventsHandler eventsHandler);
        PluginSettings GetPluginSettings(Guid channelId, Guid pluginId);
        bool CanAccessEditingAnalystPluginsInClient { get; set; }
    }
}
