using System;
using System.Collections.Generic;
using Gardalor.ClientServer;
using Gardalor.Config;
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

        /// <summary>
        /// Формат потока не известен, пока наследник не знает платформу камеры.
        /// </summary>
        public virtual VideoStreamFormats GetVideoFormat(StreamTypes streamType)
        {
            return VideoStreamFormats.Unknown;
        }
    }
}
