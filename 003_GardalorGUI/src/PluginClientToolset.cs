/*
 * Gives plugins client-side services: rights, a config reader, an archive events reader, a string
 * converter and an image resizer, plus ways to raise events, send commands and subscribe to
 * channel events. The constructor checks its arguments and builds the readers, and Initialize
 * later supplies the interaction controller. SendChannelsCommand groups channels by their server,
 * serializes the command once and sends one request per server, merging the replies.
 * SetEventsHandler attaches a queue per subscriber and channel to a real-time camera channel and
 * records it in _eventsHandlerMap, which Dispose walks to detach every queue before releasing the
 * execution context.
 */
using System.Collections.Generic;
using System;
using System.IO;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Services;
using Gardalor.Threading;

namespace Gardalor.GUI
{
    public class PluginClientToolSet : IDisposable, IPluginClientToolSet
    {
        private bool _isDisposed;
        private readonly IExecutionContext _execContext;
        private readonly IRtChannelsProvider _rtChannelsProvider;
        private readonly IServerForChannelResolver _serverForChannelResolver;
        /// <summary>
        /// Pairs the channel id with the event queue attached to that channel, so the queue can be
        /// detached later.
        /// </summary>
        private class QueueWithId
        {
            public Guid ChannelId;
            public readonly DataQueue<CoreEvent> Queue = new DataQueue<CoreEvent>(25, false);
        }
        // Набор очередей пар, соотносящих обработчик событий с каналом (и сервером), с которого следует получать события
        private readonly Dictionary<Guid, List<QueueWithId>> _eventsHandlerMap = new Dictionary<Guid, List<QueueWithId>>();


        public IPluginClientRights PluginClientRights { get; }
        /// <summary>
        /// Null until Initialize is called.
        /// </summary>
        public IGuiScreensInteractionController InteractionController { get; private set; }
        public IPluginsConfigReader ConfigReader { get; }
        public IArchiveEventsReader ArchiveEventsReader { get; }
        public IToStringConverter ToStringConverter { get; }
        public IImageResizer ImageResizer { get; }


        public PluginClientToolSet(IExecutionContextFactory excContextFactory, IArchiveEventsReader archiveEventsReader,
           ICommonConfigReader commonConfigReader, IRtChannelsProvider rtChannelsProvider, IImageResizer imageResizer,
           ISystemInfoProvider systemInfoProvider)
        {
            if (excContextFactory == null) throw new ArgumentNullException("excContextFactory");
            if (archiveEventsReader == null) throw new ArgumentNullException("archiveEventsReader");
            if (commonConfigReader == null) throw new ArgumentNullException("commonConfigReader");
            if (rtChannelsProvider == null) throw new ArgumentNullException("rtChannelsProvider");
            if (imageResizer == null) throw new ArgumentNullException("imageResizer");
            if (systemInfoProvider == null) throw new ArgumentNullException("systemInfoProvider");
            ArchiveEventsReader = archiveEventsReader;
            _rtChannelsProvider = rtChannelsProvider;
            _serverForChannelResolver = new ChannelsConfigReader(commonConfigReader);
            ConfigReader = new PluginsConfigReader(commonConfigReader,systemInfoProvider);
            // This context is the one whose tracking SetEventsHandler starts and in which event
            // handlers are invoked.
            _execContext = excContextFactory.CreateForDesignerWindow();
            ToStringConverter = new ToStringConverter(commonConfigReader);
            ImageResizer = imageResizer;
            PluginClientRights = new PluginClientRights();
        }

        public void Initialize(IGuiScreensInteractionController guiScreensInteractionController)
        {
            InteractionController = guiScreensInteractionController;
        }

        /// <summary>
        /// Wraps the raw event as an Info-category channel event with the current initiator and
        /// raises it on the server.
        /// </summary>
        public void GenerateEvent(Guid channelId, RawEvent rawEvent)
        {
            CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateChannelEvent(channelId, rawEvent,
                Support.InitiatorProvider.GetInitiator(), EventCategories.Info));
        }


        public void Dispose()
        {
            try
            {
                // _isDisposed is set only after all steps succeed, so a Dispose interrupted by an
                // exception can run again.
                if (_isDisposed) return;
                foreach (var x in _eventsHandlerMap)
                {
                    foreach (var queueWithId in x.Value)
                    {
                        var camChannel = _rtChannelsProvider.GetRealTimeCameraChannel(queueWithId.ChannelId);
                        // Channels the provider no longer returns are skipped; others detach the
                        // queue by the subscriber id used as the map key.
                        if (camChannel != null) camChannel.DetachEventQueue(x.Key);
                    }
                }
                _execContext.ReleaseContext();
                _isDisposed = true;
            }
            catch (Exception ex)
            {
                ex.TraceMcException();
            }
        }

        /// <summary>
        /// Returns the merged per-server results; channels whose server cannot be found are left
        /// out.
        /// </summary>
        public Dictionary<Guid, object> SendChannelsCommand(Guid pluginId, List<Guid> channelsIds, object cmdObj)
        {
            var retval = new Dictionary<Guid, object>();
            try
            {
                var serverIdToChannelsMap = new Dictionary<SecServer, List<Guid>>();
                // Example: channels A and B on server S1 and C on S2 give two requests, one with A
                // and B, one with C.
                foreach (var channelId in channelsIds)
                {
                    var server = _serverForChannelResolver.FindServerByChannel(channelId);
                    if (server != null)
                    {
                        List<Guid> serverChannelIds;
                        if (!serverIdToChannelsMap.TryGetValue(server, out serverChannelIds))
                        {
                            serverChannelIds = new List<Guid>();
                            serverIdToChannelsMap.Add(server, serverChannelIds);
                        }
                        serverChannelIds.Add(channelId);
                    }
                }

                byte[] dataBuffer;
                using (var memoryStream = new MemoryStream())
                {
                    // Serialized once, so every server receives the same bytes.
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(memoryStream, cmdObj);
                    dataBuffer = memoryStream.ToArray();
                }

                foreach (var x in serverIdToChannelsMap)
                {
                    // A failure for one server is traced and the other servers are still tried.
                    try
                    {
                        var secServer = x.Key;

                        // Server URLs are chosen for the client's startup protocol, and the
                        // request carries the current authentication info.
                        var protocol = ClientContext.StartupInfo.Protocol;
                        var request = new ExecutePluginCommandRequest(
                            secServer.GetServerUrls(protocol),
                            new PluginCommand(pluginId, x.Value, dataBuffer),
                            AuthInfo.GetCurrent())
                        { TimeoutMs = 300000 }; // 5 минут

                        var returnObj = request.Execute();
                        // Replies that are not a Dictionary<Guid, object> add nothing to the
                        // result.
                        var serResult = returnObj as Dictionary<Guid, object>;
                        if (serResult != null)
                        {
                            foreach (var kvp in serResult)
                            {
                                retval.Add(kvp.Key, kvp.Value);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.TraceMcException("dr6636wrgsgsg");
                    }
                }
            }
            catch (Exception ex)
            {
                ex.TraceMcException("rty3e63twsgsgsh");
            }
            // After an outer failure the caller gets whatever was collected so far, possibly an
            // empty dictionary.
            return retval;
        }

        /// <summary>
        /// A null handler unsubscribes: the subscriber's queue is detached from that channel and
        /// the entry found is removed from its list.
        /// </summary>
        public void SetEventsHandler(Guid subscrId, Guid channelId, EventsHandler eventsHandler)
        {
            try
            {
                if (eventsHandler == null)
                {
                    List<QueueWithId> queueWithIdList;
                    if (_eventsHandlerMap.TryGetValue(subscrId, out queueWithIdList))
                    {
                        QueueWithId itemForDelete = null;
                        foreach (var qwi in queueWithIdList)
                        {
                            if (qwi.ChannelId == channelId)
                            {
                                itemForDelete = qwi;
                                var camChannel = _rtChannelsProvider.GetRealTimeCameraChannel(qwi.ChannelId);
                                camChannel.DetachEventQueue(subscrId);
                            }
                        }
                        if (itemForDelete != null) queueWithIdList.Remove(itemForDelete);
                    }
                    return;
                }
                var queueWithId = new QueueWithId { ChannelId = channelId };
                // Tracking is started only once, and the queue's notifications are bound to the
                // current execution context.
                if (!_execContext.IsTrackingExecution()) _execContext.StartTrackingExecution("pluginClientToolset");
                // Each notification dequeues one event and calls the handler with its channel, raw
                // event and whether its category is AlarmingState.
                queueWithId.Queue.SetNotifyData(_execContext.GetCurExecContext(), delegate (object state)
                {
                    var coreEvent = queueWithId.Queue.Dequeue();
                    if (coreEvent == null) return;
                    eventsHandler(coreEvent.ChannelId, coreEvent.RawEvent,
                        coreEvent.Category == EventCategories.AlarmingState);
                }, false);
                // Attached under subscrId for new events only, before the entry is recorded in the
                // map.
                _rtChannelsProvider.GetRealTimeCameraChannel(channelId).AttachEventQueue(subscrId, queueWithId.Queue, null, ChannelEventTypes.NewEvent);
                List<QueueWithId> queueAllList;
                // The subscriber's list is created on its first subscription.
                if (!_eventsHandlerMap.TryGetValue(subscrId, out queueAllList))
                {
                    queueAllList = new List<QueueWithId>();
                    _eventsHandlerMap.Add(subscrId, queueAllList);
                }
                queueAllList.Add(queueWithId);
            }
            catch (Exception ex)
            {
                ex.TraceMcException();
            }
        }
    }
}
