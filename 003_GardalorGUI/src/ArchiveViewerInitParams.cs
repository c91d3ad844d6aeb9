using System;
using System.Collections.Generic;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Параметры инициализации просмотрщика архива; наследники меняют нужные значения.
    /// </summary>
    public class ArchiveViewerInitParams : IArchiveViewerInitParams
    {
        public ArchiveViewerInitParams()
        {
        }

        public ArchiveViewerInitParams(ITimeZoneSettingsProvider timeZoneSettingsProvider)
        {
            TimeZoneSettingsProvider = timeZoneSettingsProvider;
        }

        public ITimeZoneSettingsProvider TimeZoneSettingsProvider { get; }

        public Security.DigitalSignature.IDigitalSignatureService DigitalSignatureService { get; protected set; }

        public virtual Guid ChannelId { get; private set; }

        public virtual string ChannelName { get; set; }

        public virtual bool IsSoundReceivingEnabled { get; set; }

        public virtual IViewerTitleParameters ViewerTitleParameters { get; } = new ViewerTitleParameters();

        public virtual IGlobalRenderService GlobalRenderService { get; set; }

        public virtual IFrameDecodingService FrameDecodingService { get; set; }

        public virtual ICameraStreamSettingsProvider CameraStreamSettingsProvider { get; set; }

        public virtual ICameraStreamsInfoService CameraStreamsInfoService { get; set; }

        public virtual bool CanUseDeviceArchive { get; set; }

        public virtual List<double> PlaybackSpeedsList { get; set; } = new List<double> { 0.25, 0.5, 1, 2, 4, 8 };

        public virtual Guid DevTypeId { get; set; }

        public virtual bool ArchiveExportAvailable { get; set; } = true;

        public virtual string UserName { get; set; }

        public virtual bool IsArchiveDisabled { get; set; }

        public virtual int MaxBufferedReadArchiveFramesForExport { get; set; } = 100;

        public virtual int MaxBufferedReadArchiveFrames { get; set; } = 100;

        public virtual IArchiveExportService ArchiveExportService { get; set; }

        public virtual bool IsScreenshotEnable { get; set; } = true;

        public virtual bool IsPrintEnable { get; set; } = true;

        public virtual bool IsArchiveExportButtonAvailable { get; set; } = true;

        public virtual bool ShowTimeZoneLabel { get; set; }

        public virtual bool IsArchiveEpisodesServiceEnabled { get; set; }

        /// <summary>
        /// Описание устройства канала, если его дал тот, кто настраивает просмотрщик.
        /// </summary>
        public ChannelDeviceDef ChDef { get; set; }

        public virtual string IpAndPortString => ChDef?.GetIpAndPortStringOrEmpty() ?? string.Empty;

        public virtual List<PluginVisualiser> ConstructAndGetVisualizers => new List<PluginVisualiser>();

        protected virtual void GenerateCoreEventOnServer(CoreEvent ev) => CoreEventController.GenerateCoreEventOnServer(ev);

        public virtual void SetChannelId(Guid channelId)
        {
            ChannelId = channelId;
        }
    }
}
