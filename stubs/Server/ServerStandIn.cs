// Stand-in for the video-surveillance server and its client library: serves a local
// configuration file in-process through the client-library interfaces the client calls.
// The events the client sends to the server come back to the client live, as the server
// sends every client the events it journals: a system event to the system-event subscribers,
// a channel event to the subscribers of its channel. It runs no scenario engine: a user's
// request to start a scenario (its scenario event) is logged and journaled like any channel
// event. The client is connected to the stand-in started last. The archive marks it is sent
// its events reader keeps.
using Gardalor;
using Gardalor.Analysis;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.CloudIntegration.Common;
using Gardalor.Config;
using Gardalor.GUI;
using Gardalor.Config.ConfigProviding;
using Gardalor.IpDevices.Registration;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public class ServerStandIn
    {
        private static ServerStandIn _connected;

        public ServerStandIn(string configurationFilePath, UserAuthenticationService userAuthenticationService)
        {
            Configuration = new ServerConfiguration(configurationFilePath);
            foreach (DevType_RegInfo deviceType in Configuration.DeviceTypes)
                PluginRegistryContainer.Container.DevTypes[deviceType.DeviceTypeGuid] = deviceType;
            ConfigController = new CommonConfigController();
            ClientLibServicesFabric = new ClientLibServicesFabric(Configuration);
            CloudCommonConfigReceiver = new CloudCommonConfigReceiver(Configuration);
            PlanImagesProvider = new PlanImagesProvider();
            PlatformServicesProvider = new PlatformServicesProvider();
            UserAuthenticationController = new UserAuthenticationController(Configuration, ConfigController, userAuthenticationService);
            ClientSystemInfoController = new ClientSystemInfoController();
            ServerRequest.Handler = new ServerRequestHandler(Configuration, new InteractiveSearchIndex(configurationFilePath));
            SerializableImageProcessorParams.IndexSerializer = new IndexSerializer();
            UpdatePacketServer.Serve(Configuration);
            ChannelsConfigReader = new ChannelsConfigReader(Configuration);
            Connection = new ServerConnection(Configuration);
            ServerForChannelResolver = new ServerForChannelResolver(Configuration);
            var rtChannelsProvider = new RtChannelsProvider(ChannelsConfigReader, Configuration);
            RtChannelsProvider = rtChannelsProvider;
            RtChannelsController = rtChannelsProvider;
            PtzDevices = PtzDevice.Attach(configurationFilePath, rtChannelsProvider);
            RealTimeCameraChannelListener = new RealTimeCameraChannelListener(rtChannelsProvider, ChannelsConfigReader.GetAllConfigs().Select(config => config.ChDef.Id));
            ArchiveRecordsReader = new ArchiveRecordsReader(configurationFilePath, Configuration.CommonConfig.Servers[0].Id);
            ArchiveFramesReader = new ArchiveFramesReader(Configuration, ArchiveRecordsReader);
            ArchiveEventsReader = new ArchiveEventsReader(configurationFilePath, ArchiveFramesReader);
            RequestHelper.MessageHandler = new MotionFragmentsServer(Configuration, ArchiveEventsReader);
            ArchiveEpisodesService = new ArchiveEpisodesService(ArchiveRecordsReader);
            ArchiveDigitalSignatureProvider = new ArchiveDigitalSignatureProvider(configurationFilePath, Configuration);
            CrossCameraTrackingService = new CrossCameraTrackingService(configurationFilePath);
            InputControllerServices = InputControllerService.Read(configurationFilePath);

            if (_connected == null)
                CoreEventController.CoreEventGenerated += coreEvent => _connected.SendEventToClients(coreEvent);
            _connected = this;
        }

        private void SendEventToClients(CoreEvent coreEvent)
        {
            if (coreEvent.RawEvent is ArchiveMarkEvent)
                ArchiveEventsReader.Keep(coreEvent);
            if (coreEvent.SystemEvent != null)
                EventProvider.RaiseSystemEvent(coreEvent);
            else
            {
                if (coreEvent.RawEvent is UserScenariosEvent scenarioEvent)
                    Logger.Get("Server").LogInfo($"Start of the scenario {scenarioEvent.UserScenario.Name} requested in channel {coreEvent.ChannelId}; no scenario engine runs it.");
                RtChannelsProvider.GetRealTimeCameraChannel(coreEvent.ChannelId)?.OnNewEvent(coreEvent);
            }
        }

        public ServerConfiguration Configuration { get; }

        public ICommonConfigController ConfigController { get; }

        public IClientLibServicesFabric ClientLibServicesFabric { get; }

        public ICloudCommonConfigReceiver CloudCommonConfigReceiver { get; }

        public IPlanImagesProvider PlanImagesProvider { get; }

        public IPlatformServicesProvider PlatformServicesProvider { get; }

        public IUserAuthenticationController UserAuthenticationController { get; }

        public IClientSystemInfoController ClientSystemInfoController { get; }

        public IDisabledFeaturesInfo DisabledFeaturesInfo { get; } = new LicensedFeaturesInfo();

        public IChannelsConfigReader ChannelsConfigReader { get; }

        public IServerConnection Connection { get; }

        public IServerForChannelResolver ServerForChannelResolver { get; }

        public IRtChannelsProvider RtChannelsProvider { get; }

        public IRtChannelsController RtChannelsController { get; }

        public RealTimeCameraChannelListener RealTimeCameraChannelListener { get; }

        public Dictionary<Guid, PtzDevice> PtzDevices { get; }

        public ArchiveRecordsReader ArchiveRecordsReader { get; }

        public ArchiveEventsReader ArchiveEventsReader { get; }

        public ArchiveFramesReader ArchiveFramesReader { get; }

        public ArchiveEpisodesService ArchiveEpisodesService { get; }

        public ArchiveDigitalSignatureProvider ArchiveDigitalSignatureProvider { get; }

        public CrossCameraTrackingService CrossCameraTrackingService { get; }

        public MessengerHub MessengerHub { get; } = new MessengerHub();

        public IReadOnlyList<InputControllerService> InputControllerServices { get; }
    }
}
