using System;
using Gardalor.Config;
using Gardalor.GUI.Security.DigitalSignature;

namespace Gardalor.GUI
{
    /// <summary>
    /// Параметры инициализации просмотрщика архива в ячейке архивной сетки.
    /// </summary>
    public class GridArchiveViewerInitParams : ArchiveViewerInitParams
    {
        private readonly Func<bool> _containsMoreThanOneViewer;

        public GridArchiveViewerInitParams(
            bool isArchiveForbidden,
            bool canUseArchiveExport,
            bool isArchiveEpisodesServiceEnabled,
            string channelName,
            RotationModes rotationMode,
            bool isSoundReceivingEnabled,
            Func<bool> containsMoreThanOneViewer,
            IArchiveExportService archiveExportService,
            bool isChangingProportionEnabled,
            IViewerTitleParameters viewerTitleParameters,
            IDigitalSignatureService digitalSignatureService,
            ITimeZoneSettingsProvider timeZoneSettingsProvider)
            : base(timeZoneSettingsProvider)
        {
            _containsMoreThanOneViewer = containsMoreThanOneViewer;
            IsArchiveDisabled = isArchiveForbidden;
            ArchiveExportAvailable = canUseArchiveExport;
            IsArchiveExportButtonAvailable = canUseArchiveExport;
            IsArchiveEpisodesServiceEnabled = isArchiveEpisodesServiceEnabled;
            ChannelName = channelName;
            RotationMode = rotationMode;
            IsSoundReceivingEnabled = isSoundReceivingEnabled;
            ArchiveExportService = archiveExportService;
            IsChangingProportionEnabled = isChangingProportionEnabled;
            ViewerTitleParameters = viewerTitleParameters ?? new ViewerTitleParameters();
            DigitalSignatureService = digitalSignatureService;
        }

        public override IViewerTitleParameters ViewerTitleParameters { get; }

        public RotationModes RotationMode { get; }

        public bool IsChangingProportionEnabled { get; }

        public IDigitalSignatureService DigitalSignatureService { get; }

        /// <summary>
        /// В сетке показано больше одной ячейки.
        /// </summary>
        public bool ContainsMoreThanOneViewer => _containsMoreThanOneViewer?.Invoke() ?? false;
    }
}
