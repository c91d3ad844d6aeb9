using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.Archiving.ArchiveExport;
using GUISDK;
using GUISDK.Helpers;
using Microsoft.Win32;
using ArchiveExportStrings = Localization.Strings.GUI.ArchiveExport;

namespace Gardalor.GUI
{
    /// <summary>
    /// Модель окна выгрузки архива: выбранные в дереве каналы, тип выгрузки, состояние и счетчики выгрузки.
    /// </summary>
    internal class ArchiveExportVm : BaseViewModel
    {
        private readonly CheckableChannelTreeBuilderWithText _channelsTreeBuilder;

        private readonly IArchiveExport _archiveExport;

        private readonly GridArchiveExportParams _gridArchiveExportParams;

        private readonly ArchiveExportLogic _exportLogic;

        public ArchiveExportVm(
            CheckableChannelTreeBuilderWithText channelsTreeBuilder,
            IArchiveIntervalsProvider archiveIntervalsProvider,
            IArchiveExport archiveExport,
            bool isSigningEnabled,
            GridArchiveExportParams gridArchiveExportParams,
            Dictionary<Guid, GridCellConfig> cellConfigsWithFishEye,
            ArchiveViewerSettings archiveViewerSettings,
            IVisualTimeIntervalSelectorVm visualTimeIntervalSelectorVm,
            ArchiveExportLogic exportLogic)
        {
            _channelsTreeBuilder = channelsTreeBuilder;
            _archiveExport = archiveExport;
            _gridArchiveExportParams = gridArchiveExportParams;
            _exportLogic = exportLogic;
            ArchiveSecuritySettingsVm = new ArchiveSecuritySettingsVm(isSigningEnabled);
            FishEyeVm = new ArchiveExportFishEyeVm(cellConfigsWithFishEye);
            SelectedExportType = ExportType.Avi;
            IsSelectExportTypeEnabled = true;
            IsExportEnabled = true;
            NeedOpenExportedArchive = true;

            _channelsTreeBuilder.CheckedStateChanged += OnCheckedStateChanged;
        }

        public ArchiveSecuritySettingsVm ArchiveSecuritySettingsVm { get; }

        public ArchiveExportFishEyeVm FishEyeVm { get; }

        public ExportType SelectedExportType
        {
            get => NotifyPropertyGet(() => SelectedExportType);
            set => NotifyPropertySet(() => SelectedExportType, value);
        }

        public bool IsSelectExportTypeEnabled
        {
            get => NotifyPropertyGet(() => IsSelectExportTypeEnabled);
            set => NotifyPropertySet(() => IsSelectExportTypeEnabled, value);
        }

        public string ExportStatusText
        {
            get => NotifyPropertyGet(() => ExportStatusText);
            set => NotifyPropertySet(() => ExportStatusText, value);
        }

        public int ExportedChannelsCount
        {
            get => NotifyPropertyGet(() => ExportedChannelsCount);
            set => NotifyPropertySet(() => ExportedChannelsCount, value);
        }

        public int ExportingChannelsCount
        {
            get => NotifyPropertyGet(() => ExportingChannelsCount);
            set => NotifyPropertySet(() => ExportingChannelsCount, value);
        }

        public int TotalCountFrames
        {
            get => NotifyPropertyGet(() => TotalCountFrames);
            set => NotifyPropertySet(() => TotalCountFrames, value);
        }

        public bool NeedOpenExportedArchive
        {
            get => NotifyPropertyGet(() => NeedOpenExportedArchive);
            set => NotifyPropertySet(() => NeedOpenExportedArchive, value);
        }

        public bool IsExportEnabled
        {
            get => NotifyPropertyGet(() => IsExportEnabled);
            set => NotifyPropertySet(() => IsExportEnabled, value);
        }

        public bool IsExporting
        {
            get => NotifyPropertyGet(() => IsExporting);
            set => NotifyPropertySet(() => IsExporting, value);
        }

        public bool UseCamerasTimeZones
        {
            get => NotifyPropertyGet(() => UseCamerasTimeZones);
            set => NotifyPropertySet(() => UseCamerasTimeZones, value);
        }

        public Guid CurrentExportingChannelId { get; private set; }

        public List<ChannelForExport> GetExportingChannels()
        {
            var root = _channelsTreeBuilder.TopVisibleNode;
            return _channelsTreeBuilder.GetCheckedChannelsGuids()
                .Select(id => new ChannelForExport(
                    id,
                    root?.GetNodeById(id)?.Description.Name ?? string.Empty,
                    _gridArchiveExportParams.ChannelTypeIds.TryGetValue(id, out Guid typeId) ? typeId : Guid.Empty,
                    _gridArchiveExportParams.ChannelsWithSound.Contains(id)))
                .ToList();
        }

        public void SetCurrentExportingChannel(Guid channelId)
        {
            CurrentExportingChannelId = channelId;
            FishEyeVm.SetSelectedChannel(channelId);
        }

        /// <summary>
        /// Спрашивает имя файла и начинает выгрузку отмеченных каналов за интервал (UTC).
        /// </summary>
        public void StartExport(DateTime fromUtcTime, DateTime toUtcTime)
        {
            List<ChannelForExport> channels = GetExportingChannels();
            if (!IsExportEnabled || channels.Count == 0 || toUtcTime <= fromUtcTime)
            {
                return;
            }

            var dialog = new SaveFileDialog
            {
                FileName = string.Format("{0} {1:dd_MM_yyyy}", channels.Count == 1 ? channels[0].Name.Trim() : string.Empty, fromUtcTime.ToLocalTime()).Trim(),
                DefaultExt = ".avi",
                Filter = ArchiveExportStrings.AviExportType + " (*.avi)|*.avi",
                ValidateNames = true
            };
            if (dialog.ShowDialog() != true || string.IsNullOrEmpty(dialog.FileName))
            {
                return;
            }

            ExportedChannelsCount = 0;
            ExportingChannelsCount = channels.Count;
            TotalCountFrames = 0;
            IsExportEnabled = false;
            IsExporting = true;
            _exportLogic.ExportType = SelectedExportType;
            _exportLogic.StartExport(channels, Path.ChangeExtension(dialog.FileName, ".avi"), fromUtcTime, toUtcTime);
        }

        private void OnCheckedStateChanged(CheckableChannelTreeViewModel node)
        {
            Invoking.BeginInvokeIfRequired(() => _archiveExport.UpdateExportingChannels(_channelsTreeBuilder.TopVisibleNode, GetExportingChannels()));
        }
    }
}
