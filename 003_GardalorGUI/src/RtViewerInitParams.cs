using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.GUI.Sound;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Scenario;

namespace Gardalor.GUI
{
    /// <summary>
    /// Параметры инициализации просмотрщика живого видео; наследники меняют нужные значения.
    /// </summary>
    public class RtViewerInitParams : IRtViewerInitParams
    {
        public RtViewerInitParams(ITimeZoneSettingsProvider timeZoneSettingsProvider)
        {
            TimeZoneSettingsProvider = timeZoneSettingsProvider;
        }

        public ITimeZoneSettingsProvider TimeZoneSettingsProvider { get; }

        public virtual Guid ChannelId { get; set; }

        public virtual string ChannelName { get; set; }

        public virtual string ChannelDescription { get; set; }

        public virtual IViewerTitleParameters ViewerTitleParameters { get; set; } = new ViewerTitleParameters();

        public virtual IGlobalRenderService GlobalRenderService { get; set; }

        public virtual IFrameDecodingService FrameDecodingService { get; set; }

        public virtual ICameraStreamSettingsProvider CameraStreamSettingsProvider { get; set; }

        public virtual ICameraStreamsInfoService CameraStreamsInfoService { get; set; }

        public virtual RealTimeCameraChannel RealTimeCameraChannel { get; set; }

        public virtual bool IsSoundTransmissionEnabled { get; set; }

        public virtual bool IsSoundReceivingEnabled { get; set; }

        public virtual StreamTypes SoundStreamType { get; set; } = StreamTypes.MainStream;

        public virtual int SoundVolume { get; set; }

        public virtual bool IsDuplexSoundMode { get; set; }

        public virtual bool IsPlaySoundOnlyWhenActive { get; set; }

        public virtual OutputSoundButtonMode OutputSoundButtonMode { get; set; }

        public virtual List<Gardalor.Tour.PtzTour> PtzTourList { get; set; } = new List<Gardalor.Tour.PtzTour>();

        public virtual bool IsPtzEnabled { get; set; }

        public virtual bool IsDeviceMdEnabled { get; set; }

        public virtual bool IsMotionDetectorEnabled { get; set; }

        public virtual bool IsSoundDetectorEnabled { get; set; }

        public virtual bool AreUserScenariosEnabled { get; set; }

        public virtual List<UserScenario> UserScenarios { get; set; } = new List<UserScenario>();

        public virtual Dictionary<Guid, EventDescription> EventDescriptions { get; set; } = new Dictionary<Guid, EventDescription>();

        public virtual bool IsBlurringRemovalEnabled { get; set; }

        public virtual bool IsRealTimeDisabled { get; set; }

        public virtual StreamTypes RequiredStreamType { get; set; } = StreamTypes.None;

        public virtual PreferableStreamTypes PreferableStreamType { get; set; }

        public virtual bool IsProxyEnabled { get; set; }

        public virtual ChannelArchiveModes ArchiveMode { get; set; }

        public virtual Action<int> ClientLimitExceptionEventHandler { get; set; }

        public virtual bool CanManageRec { get; set; }

        public virtual bool IsPreviewImagesEnabled { get; set; }

        public virtual bool IsUseH264GpuDecoding { get; set; }

        public virtual IServerForChannelResolver ServerForChannelResolver { get; set; }

        public virtual IRtChannelsProvider RtChannelsProvider { get; set; }

        /// <summary>
        /// Запускает сценарий пользователя, выбранный в панели сценариев (или единственный), в канале просмотрщика:
        /// запрос уходит серверу событием сценария.
        /// </summary>
        public void RunUserScenario(object selectedScenario)
        {
            UserScenario scenario = UserScenarios.FirstOrDefault(s => s.Id == (selectedScenario as UserScenarioVm)?.Id) ?? UserScenarios.First();
            CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateChannelEvent(ChannelId, new UserScenariosEvent(scenario),
                Support.InitiatorProvider.GetInitiator()));
        }

        /// <summary>
        /// Если параметры разрешают передачу звука, звук микрофона передаётся на устройство канала, пока передатчик не остановят.
        /// </summary>
        public OutputSoundTransmitter StartSoundTransmission()
        {
            SecChannel channel = ClientManager.Config?.ChannelsConfig.GetChannel(ChannelId);
            if (!IsSoundTransmissionEnabled || channel == null)
            {
                return null;
            }

            OutputSoundTransmitter transmitter = OutputSoundTransmitter.CreateOutputSoundTransmitter(ChannelId,
                FrameDecodingService as FrameDecodingService ?? new FrameDecodingService(), ServerForChannelResolver, RtChannelsProvider);
            transmitter.Reintialize(channel, RealTimeCameraChannel, useAsyncReinitialization: false);
            transmitter.StartTransmitSound();
            return transmitter;
        }

        /// <summary>
        /// Формат потока не известен, пока наследник не знает платформу камеры.
        /// </summary>
        public virtual VideoStreamFormats GetVideoFormat(StreamTypes streamType)
        {
            return VideoStreamFormats.Unknown;
        }
    }
}
