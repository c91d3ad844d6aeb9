/*
 * Gives plugins one lazily created access point into the client: plugin config, archive events,
 * per-channel and general plugin settings, and the root security object. SendChannelsCommand
 * groups the target channels by the server that hosts them, serializes the command once, sends one
 * request per server and merges the per-channel replies into one dictionary. SetEventsHandler
 * attaches an event queue to a real-time camera channel for each subscription and channel, records
 * it in eventsHandlerMap and turns on operation recirculation suppression on the shared execution
 * context. Dispose walks that map to detach the queues, restores recirculation and clears the
 * singleton, so the next Instance call builds a new tool set.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

using Gardalor;

using Gardalor.ClientServer;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Config;
using Gardalor.Archiving;
  
#endregion

namespace Gardalor.GUI
{
    public class PluginToolSet : IDisposable, IPluginToolSet, IPluginClientToolSet
    {
        private const int maxWaitTime = 60000;

        public IPluginsConfigReader ConfigReader { get; } = new PluginsConfigReader();

        /// <summary>
        /// Maps a subscription id to the queues it has attached, one per subscribed channel;
        /// SetEventsHandler and Dispose use it to find what to detach.
        /// </summary>
        private System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.List<QueueWithId>> eventsHandlerMap = 
            new Dictionary<Guid, List<QueueWithId>>();

        /// <summary>
        /// Captured once at construction; SetEventsHandler suppresses its recirculation and Dispose
        /// restores it.
        /// </summary>
        private ClientExecutionContext execContext;

        private bool isDisposed;

        private static PluginToolSet instance = null;
        
        /// <summary>
        /// Runs Dispose only for an instance whose successful Dispose did not already suppress
        /// finalization.
        /// </summary>
        ~PluginToolSet()
        {
            Dispose();
        }

        private PluginToolSet()
        {
            execContext = ClientRuntime.GetInstance().GetHost().GetContext();
        }

        /// <summary>
        /// Builds the instance on first access, then on every access refreshes
        /// CanAccessEditingAnalystPluginsInClient from the current user's group, treating an unset
        /// group value as false; with no current user or group the previous flag value is kept.
        /// </summary>
        public static PluginToolSet Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PluginToolSet();
                }

                UserGroup group = Support.AuthBase.CurrentUser?.Group;
                if (group != null)
                {
                    instance.CanAccessEditingAnalystPluginsInClient = group.CanAccessEditingAnalystPluginsInClient ?? false;
                }
                return instance;
            }
        }

        #region IDisposable implementation

        public void Dispose()
        {
            try
            {
                // A second call returns here, which also skips clearing the instance field below.
                if (isDisposed)
                {
                    return;
                }

                foreach (KeyValuePair<Guid, List<QueueWithId>> eventsHandlerPair in this.eventsHandlerMap)
                {
                    foreach (QueueWithId qwi in eventsHandlerPair.Value)
                    {
                        // A channel that no longer resolves is skipped, and its queue is left as
                        // it is.
                        RealTimeCameraChannel channel = ClientManager.GetClientRealTimeCameraChannel(qwi.ChannelId);
                        if (channel != null)
                        {
                            channel.DetachEventQueue(eventsHandlerPair.Key);
                        }
                    }
                }

                // Undoes the suppression that SetEventsHandler turned on.
                execContext.RestoreOperationRecirculation();

                isDisposed = true;

                GC.SuppressFinalize(this);
            }
            catch (Exception exc) { exc.LogError(); }
            // Reached even when the disposal steps threw, after the catch logs the error, so
            // Instance builds a fresh tool set next time.
            instance = null;
        }

        #endregion

        #region IPluginToolSet implementation

        public bool CanAccessEditingAnalystPluginsInClient { get; set; }

        public ISecObjectDescription RootSecObjectDescription
        {
            get
            {
                return ClientManager.Config.ChannelsConfig.RootSecObject;
            }
        }

        public IArchiveEventsReader GetArchiveReader()
        {
            return GUISDK.ServiceLocator.GetInstance().GetService<IClientNetworkSystemFabric>().GetArchiveEventsReader();
        }

        /// <summary>
        /// Channels whose server cannot be found are dropped without notice. Example: channels A
        /// and B on server S1 and C on S2 give two requests, and the result holds the keys both
        /// servers return. A key already added from an earlier server makes Add throw, which the
        /// per-server catch logs, dropping the rest of that reply.
        /// </summary>
        public Dictionary<Guid, Object> SendChannelsCommand(Guid pluginId, List<Guid> channelsIds, Object cmdObj)
        {
            Dictionary<Guid, object> retDict = new Dictionary<Guid, object>();
            try
            {
                Dictionary<Gardalor.Config.SecServer, List<Guid>> serversDict = new Dictionary<Gardalor.Config.SecServer, List<Guid>>();
                foreach (Guid channelId in channelsIds)
                {
                    Gardalor.Config.SecServer server = ClientManager.Config.GetServerByChannel(channelId);
                    if (server != null)
                    {
                        List<Guid> chList;
                        if (!serversDict.TryGetValue(server, out chList))
                        {
                            chList = new List<Guid>();
                            serversDict.Add(server, chList);
                        }
                        chList.Add(channelId);
                    }
                }

                // The command is serialized once with BinaryFormatter and the same bytes go to
                // every server; if the object cannot be serialized, the outer catch logs it and an
                // empty dictionary is returned.
                byte[] buf; 
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        binFormatter.Serialize(ms, cmdObj);
                        buf = ms.ToArray();
                    }
                }

                foreach (KeyValuePair<SecServer, List<Guid>> serverPair in serversDict)
                {
                    CommandRequest cmdReq = new PluginCommandRequest(
                        new ClientServerAddress(serverPair.Key.ServerNetworkInfo.Ip, serverPair.Key.ServerNetworkInfo.Port),
                        new PluginCommand(pluginId, serverPair.Value, buf),
                        AuthInfo.GetCurrent());

                    try
                    {
                        object retObj;
                        // A reply counts only when the send returns null and the returned object
                        // is a Guid-keyed dictionary; anything else adds nothing to the result.
                        if (cmdReq.SendAndWaitCompletion(out retObj) == null && retObj is Dictionary<Guid, Object>)
                        {
                            foreach (KeyValuePair<Guid, Object> pl in (Dictionary<Guid, Object>)retObj)
                            {
                                retDict.Add(pl.Key, pl.Value);
                            }
                        }
                    }
                    catch (Exception exc) { exc.LogError("dr6636wrgsgsg"); }
                }
            }
            catch (Exception exc) { exc.LogError("rty3e63twsgsgsh"); }
            return retDict;
        }
        /// <summary>
        /// Pairs one subscription's channel id with the queue attached to that channel.
        /// </summary>
        private class QueueWithId
        {
            public Guid ChannelId;
            public DataQueue<CoreEvent> Queue = new DataQueue<CoreEvent>(25, false, false);
        }
        /// <summary>
        /// A null handler unsubscribes subscrId from channelId; a non-null handler adds a new queue
        /// for that pair. Errors from either path are logged and swallowed.
        /// </summary>
        public void SetEventsHandler(Guid subscrId, Guid channelId, EventsHandler eventsHandler)
        {
            try
            {
                if (eventsHandler == null)
                {
                    List<QueueWithId> subscrList;
                    if (eventsHandlerMap.TryGetValue(subscrId, out subscrList))
                    {
                        QueueWithId forChId = null;
                        // Every matching entry is detached from its channel, but only the last
                        // match found is removed from the list.
                        foreach (QueueWithId qwi in subscrList)
                        {
                            if (qwi.ChannelId == channelId)
                            {
                                forChId = qwi;
                                RealTimeCameraChannel channel = ClientManager.GetClientRealTimeCameraChannel(qwi.ChannelId);
                                channel.DetachEventQueue(subscrId);
                            }
                        }
                        if (forChId != null)
                        {
                            subscrList.Remove(forChId);
                        }
                    }
                }
                else
                {
                    QueueWithId qwi = new QueueWithId();
                    qwi.ChannelId = channelId;
                    // Suppression is requested only by the first registration; later ones find it
                    // already on.
                    if (!execContext.IsCirculationSuppressed())
                    {
                        execContext.SuppressOperationRecirculation("PluginToolSet");
                    }
                    // On each notification one event is dequeued and passed to the handler, with
                    // the flag true only for the AlarmingState category; an empty queue ends the
                    // callback without calling the handler.
                    qwi.Queue.SetNotifyData(execContext.GetPerformanceAlarmTimeout(), state =>
                    {
                        CoreEvent coreEvent = qwi.Queue.Dequeue();
                        if (coreEvent == null)
                        {
                            return;
                        }
                        eventsHandler(coreEvent.ChannelId, coreEvent.RawEvent, coreEvent.Category == Gardalor.RealTimeFrameProviding.EventCategories.AlarmingState);
                    }, false);

                    RealTimeCameraChannel channel = ClientManager.GetClientRealTimeCameraChannel(channelId);
                    // The queue is attached before it is recorded in the map, so if attaching
                    // throws, nothing is recorded for Dispose to detach.
                    channel.AttachEventQueue(subscrId, qwi.Queue, null, ChannelEventTypes.NewEvent);
                    List<QueueWithId> subscrList;
                    if (!eventsHandlerMap.TryGetValue(subscrId, out subscrList))
                    {
                        subscrList = new List<QueueWithId>();
                        eventsHandlerMap.Add(subscrId, subscrList);
                    }
                    subscrList.Add(qwi);
                }
            }
            catch (Exception exc) { exc.LogError(); }
        }

        /// <summary>
        /// Reads nothing unless the plugin is attached to the channel as an analyst.
        /// Channel-specific settings come from the channel's analyst settings first, then its event
        /// processor settings; general settings come from the config-wide plugin table. Any part
        /// that is missing or fails stays null.
        /// </summary>
        public PluginSettings GetPluginSettings(Guid channelId, Guid pluginId)
        {
            // PluginSettings is a struct, so assigning both fields makes ret definitely assigned
            // without a constructor.
            PluginSettings ret;
            ret.channelSpecificSettings = null;
            ret.generalSettings = null;
            try
            {
                CommonConfig config = ClientManager.Config;
                SecChannel channel = config.ChannelsConfig.GetChannel(channelId);
                if (channel != null && channel.IsAttachedAnalyst(pluginId))
                {
                    byte[] settingsBuf;
                    if (channel.AnalystsSettings.TryGetValue(pluginId, out settingsBuf) && settingsBuf != null)
                    {
                        ret.channelSpecificSettings = ClientRuntime.Deserialize(settingsBuf);
                    }
                    else if (channel.EventProcessorsSettings.TryGetValue(pluginId, out settingsBuf) && settingsBuf != null)
                    {
                        ret.channelSpecificSettings = ClientRuntime.Deserialize(settingsBuf);
                    }

                    if (config.PluginSettings.TryGetValue(pluginId, out settingsBuf) && settingsBuf != null)
                    {
                        ret.generalSettings = ClientRuntime.Deserialize(settingsBuf);
                    }
                    else if (config.PluginSettings.TryGetValue(pluginId, out settingsBuf) && settingsBuf != null)
                    {
                        ret.generalSettings = ClientRuntime.Deserialize(settingsBuf);
                    }
                }
            }
            catch (Exception exc) { exc.LogError(); }
            return ret;
        }

        #endregion
    }
}
