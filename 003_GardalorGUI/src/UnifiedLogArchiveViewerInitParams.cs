/*
 * Supplies archive-viewer settings for one channel, taking most values from the base class's
 * ChDef. It adds a channel name that callers set, a cached address string and the digital
 * signature service. The address string is computed once per channel: SetChannelId clears the
 * cache, so the next read computes it again. SetChannelName must be called separately, because
 * ChannelName only returns the stored value.
 */
using System;
using System.Collections.Generic;
using CommonTools;
using Gardalor.Config;
using Gardalor.DirectView.Device.Type;
using Gardalor.Draw;

namespace Gardalor.GUI
{
    /// <summary>
    /// Логический видеоархив.
    /// </summary>
    class UnifiedLogArchiveViewerInitParams : ArchiveViewerInitParams
    {
        /// <summary>
        /// This stays null until SetChannelName is called, and ChannelName returns it as it is.
        /// </summary>
        private string _channelName;
        /// <summary>
        /// Т.к. используется часто - Закэшируем
        /// </summary>
        private string _ipAndPortStringCached;

        /// <inheritdoc />
        public UnifiedLogArchiveViewerInitParams(
            Security.DigitalSignature.IDigitalSignatureService digitalSignatureService,
            ITimeZoneSettingsProvider timeZoneSettingsProvider)
            : base(timeZoneSettingsProvider)
        {
            DigitalSignatureService = digitalSignatureService;
        }

        /// <summary>
        /// Установить имя канала.
        /// </summary>
        public void SetChannelName(string channelName)
        {
            _channelName = channelName;
        }

        /// <inheritdoc />
        public override void SetChannelId(Guid channelId)
        {
            base.SetChannelId(channelId);

            // Clearing the cache after base.SetChannelId makes the next IpAndPortString read
            // compute the value again from ChDef.
            _ipAndPortStringCached = null;
        }

        /// <inheritdoc />
        public override string IpAndPortString
        {
            get
            {
                if (_ipAndPortStringCached == null)
                {
                    var ipAndPortString = ChDef.GetIpAndPortStringOrEmpty();

                    // A null result is cached as an empty string, so the null check above does not
                    // repeat the lookup on later reads.
                    _ipAndPortStringCached = ipAndPortString ?? string.Empty;
                }

                return _ipAndPortStringCached;
            }
        }

        /// <inheritdoc />
        public override string ChannelName => _channelName;

        /// <summary>
        /// Параметры для отображения в заголовке окна просмотра архива 
        /// </summary>
        public override IViewerTitleParameters ViewerTitleParameters 
        {
            get
            {
                // A new parameters object is built on each read, and it always has the
                // unified-log-archive info type.
                var titleParams = new ViewerTitleParameters();
                titleParams.SetInfoType(ViewerTitleInfoType.ForUnifiedLogArchive);
                return titleParams;
            }
        }

        /// <inheritdoc />
        protected override void GenerateCoreEventOnServer(RealTimeFrameProviding.CoreEvent ev)
            => RealTimeFrameProviding.CoreEventController.GenerateCoreEventOnServer(ev);

        /// <inheritdoc />
        public override List<PluginVisualiser> ConstructAndGetVisualizers => Plugins.VisualizersFactory.Create(ChDef.GetAvailableAnalystPlugins(ChannelId));

        /// <inheritdoc />
        public override bool CanUseDeviceArchive => ChDef.IsUseDeviceArchive;

        /// <inheritdoc />
        public override List<double> PlaybackSpeedsList
        {
            get
            {
                // Speeds configured on the channel take priority. Otherwise the list depends on
                // the storage type, and any type other than CCDSS gets the NPOS list.
                if (ChDef.ArchivePlaybackSpeeds != null)
                {
                    return ChDef.ArchivePlaybackSpeeds;
                }

                if (ChDef.DeviceStorageType == DeviceStorageType.CCDSS)
                {
                    return VideoDeviceTypesHelper.CcdssArchivePlaybackSpeeds;
                }

                return VideoDeviceTypesHelper.NposArchivePlaybackSpeeds;
            }
        }

        /// <inheritdoc />
        public override Guid DevTypeId => ChDef.DevTypeId;
        /// <inheritdoc />
        public override string UserName => Support.AuthBase.CurrentUser?.Name;
    }
}
