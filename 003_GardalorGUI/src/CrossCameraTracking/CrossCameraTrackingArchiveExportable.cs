/*
 * Exports one channel's recorded interval to a file that the user picks, then reports how the
 * export ended. The entry method builds a one-channel list that covers the requested range and
 * asks for a file and format in a save dialog. For the Mcm format only, it also asks about a
 * watermark and encryption, then starts an ArchiveExportLogic run and shows a status window.
 * Finish, error and user-interrupt events reach handlers that share the status window and the
 * _isExportFailed flag, so a run that failed or was cancelled skips the success prompt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using Gardalor.Action_;
using Gardalor.Archiving;
using Gardalor.Archiving.ArchiveExport;
using Gardalor.Config;
using Gardalor.Client.Services;
using Gardalor.Client.Services.ArchiveExport;
using Microsoft.Win32;
using GUISDK.Controls;
using GUISDK.GuiEngine;
using GUISDK.Helpers;
using Gardalor.Client.Services.VideoOperation;
using static Localization.Strings;
using Gardalor.Common.Extensions;
using CrossCameraTrackingText = Localization.Strings.GUI.CrossCameraTracking;
using ArchiveExportText = Localization.Strings.GUI.ArchiveExport;
using AviConverterText = Localization.Strings.GUI.AviConverter;


namespace Gardalor.GUI.CrossCameraTracking
{
    class CrossCameraTrackingArchiveExportable
    {
        private readonly IFrameDecodingService _frameDecodingService;
        private readonly ITimeZoneSettingsProvider _timeZoneSettingsProvider;
        private readonly IArchiveProviderCreator _archiveProviderCreator;

        private readonly List<Channel> _exportingChannels;

        /// <summary>
        /// Set by the lock-error and interrupt handlers; read and cleared by the finish handler, so
        /// a later completion event shows no success prompt.
        /// </summary>
        private bool _isExportFailed;
        private CrossCameraTrackingVideoExport _exportStatusWindow;

        /// <summary>
        /// Created anew on each export start; the interrupt and finish handlers use the most recent
        /// instance.
        /// </summary>
        private ArchiveExportLogic _exportLogic;

        /// <summary>
        /// Leaves the time-zone settings and provider creator null, so the export falls back to the
        /// ProviderCreator property, which must be set before an export starts.
        /// </summary>
        public CrossCameraTrackingArchiveExportable(IFrameDecodingService frameDecodingService)
            : this(frameDecodingService, null, null)
        {
        }

        public DateTime DateTimeUtcStart { get; set; }

        public DateTime DateTimeUtcEnd { get; set; }

        public IArchiveProviderCreator ProviderCreator { get; set; }

        public List<ExportingChannelProperties> ExportingChannels { get; set; }

        public CrossCameraTrackingArchiveExportable(IFrameDecodingService frameDecodingService, ITimeZoneSettingsProvider timeZoneSettingsProvider,
             IArchiveProviderCreator archiveProviderCreator)
        {
            // Only the frame decoding service is required; the other two dependencies may be null.
            if (frameDecodingService == null) throw new ArgumentNullException("frameDecodingService");

            _frameDecodingService = frameDecodingService;
            _timeZoneSettingsProvider = timeZoneSettingsProvider;
            _archiveProviderCreator = archiveProviderCreator;

        }
        public void StartArchiveExportWithChannelsAutoSelection(Guid channelId, DateTime startUtcTime, DateTime endUtcTime)
        {
            try
            {
                // The channel's search interval is exactly the requested UTC range.
                Gardalor.Action_.TimeInterval searchTimeInterval = new TimeInterval(startUtcTime, endUtcTime);

                List<Channel> channels = new List<Channel>
                {
                    new Channel(
                        channelId,
                        CrossCameraTrackingText.CrossCameraTrackingText,
                         false,
                        RotationModes.Original,
                        Guid.NewGuid(),
                       false,
                        TimeZoneInfo.Local,
                        searchTimeInterval)
                }; ;


                // The suggested file name comes from the tracking caption and the local date of
                // the interval start.
                var fileSaveDialog = CreateSaveFileDialog(CrossCameraTrackingText.CrossCameraTrackingText, startUtcTime.ToLocalTime());
                // ShowDialog returns a nullable bool, so Cancel or closing the dialog (false or
                // null) stops here before any export state is created.
                if (fileSaveDialog.ShowDialog() != true) return;
                var fileName = fileSaveDialog.FileName;
                if (string.IsNullOrEmpty(fileName)) return;
                ExportType exportType;

                // FilterIndex is 1-based and follows the filter order in CreateSaveFileDialog:
                // Mcm, MP4 without time stamps, MP4, then AVI. Both MP4 entries map to the same
                // Mp4 type, and any other index falls back to Mcm.
                switch (fileSaveDialog.FilterIndex)
                {
                    case 1:
                        exportType = ExportType.Mcm;
                        break;
                    case 2:
                        exportType = ExportType.Mp4;
                        break;
                    case 3:
                        exportType = ExportType.Mp4;
                        break;
                    case 4:
                        exportType = ExportType.Avi;
                        break;
                    default:
                        exportType = ExportType.Mcm;
                        break;
                }
                // An injected provider creator takes precedence over the ProviderCreator property.
                _exportLogic = new ArchiveExportLogic(_frameDecodingService, _archiveProviderCreator ?? ProviderCreator, new ArchiveExportAviSettings(),
                    fileName) { ExportType = exportType };
                // Both prompts run only after a file was chosen; for MP4 and AVI they return
                // defaults without asking.
                var watermarkParameters = GetWatermarkParameters(exportType);
                var archiveEncryptionSettings = GetArchiveEncryptionSettings(exportType);
                _exportLogic.StartExport(channels, true, string.Empty, true, watermarkParameters, archiveEncryptionSettings, false, false, false, TimeZoneInfo.Local);

                var exportVm = new CrossCameraTrackingVideoExportVm();
                // Kept in a field so that the finish, error and interrupt handlers can close it.
                _exportStatusWindow = new CrossCameraTrackingVideoExport { DataContext = exportVm };
                _exportStatusWindow.Show();

                // The handlers are attached only after StartExport has been called.
                _exportLogic.ExportFinishedSuccessfully += OnExportFinishedSuccessfully;
                _exportLogic.OnExportErrorEvent += OnExportErrorOccured;
                exportVm.UserInterrupted += ExportInterrupted;
            }
            catch (Exception ex)
            {
                // Any exception during setup, including one thrown from the dialogs, is shown to
                // the user instead of being thrown on.
                ex.ShowDialogError("CrossCameraTracking -> StartExport");
            }
        }
        private void OnExportErrorOccured(ExportArchiveErrorType errorType)
        {
            // Only a locked target file is handled here; other error types leave the window open
            // and the flag unchanged.
            if (errorType == ExportArchiveErrorType.FileIsLocked)
            {
                _exportStatusWindow.Close();
                _isExportFailed = true;
                McMessageBox.Show(AncestorHelper.FindActiveWindow(), AviConverterText.FileLockedError, CrossCameraTrackingText.VideoExport);
            }
        }
        private void ExportInterrupted()
        {
            _isExportFailed = true;
            // The flag is set before termination, so a finish event raised because of it is
            // treated as a failure.
            _exportLogic.TerminateExport();
            _exportStatusWindow.Close();
        }

        private void OnExportFinishedSuccessfully(ExportArchiveFinishEventArgs eventArgs)
        {
            // The status window closes in every outcome, before the flag is checked.
            _exportStatusWindow.Close();

            if (_isExportFailed)
            {
                // Clearing the flag lets a later export on this same instance report success
                // normally.
                _isExportFailed = false;
                return;
            }

            if (McMessageBox.Show(null, CrossCameraTrackingText.VideoExportFinished, CrossCameraTrackingText.VideoExport, McMessageBoxButton.YesNo, MessageBoxType.Success) !=
                MessageBoxResult.Yes) return;

            try
            {
                // The output path from the export logic goes to Process.Start, and any failure is
                // shown in an error dialog.
                Process.Start(_exportLogic.OutFileName);
            }
            catch (Exception ex)
            {
                ex.ShowDialogError("Opening export file failed");
            }
        }

        private SaveFileDialog CreateSaveFileDialog(string chName, DateTime localTime)
        {
            var dlgExport = new SaveFileDialog();

            try
            {
                // The name is the trimmed channel name, then the date as two-digit day, two-digit
                // month and four-digit year joined by underscores. A null name makes Trim throw,
                // and the fallback uses the date alone.
                dlgExport.FileName = String.Format("{0} {1:dd_MM_yyyy}", chName.Trim(), localTime).Trim();
            }
            catch (Exception)
            {
                dlgExport.FileName = String.Format("{0:dd_MM_yyyy}", localTime).Trim();
            }

            dlgExport.DefaultExt = ".mcm";
            // The order of these four entries fixes the FilterIndex values that the export start
            // method maps to export types.
            dlgExport.Filter = ArchiveExportText.McmExportType + " (*.mcm)|*.mcm|" + ArchiveExportText.Mp4NoTimeStampsExportType + " (*.mp4)|*.mp4|" +
                               ArchiveExportText.Mp4ExportType + " (*.mp4)|*.mp4|" + ArchiveExportText.AviExportType + " (*.avi)|*.avi";

            dlgExport.ValidateNames = true;
            return dlgExport;
        }

        private static WatermarkParameters GetWatermarkParameters(ExportType exportType)
        {
            // Watermarks apply only to Mcm; other formats get empty parameters without a prompt.
            if (exportType != ExportType.Mcm)
            {
                return WatermarkParameters.CreateEmptyParameters();
            }

            var watermarkParameters = WatermarkParameters.CreateEmptyParameters();
            var isAddingWatermarkRequested = McMessageBox.Show(null, ArchiveExportText.QuestionAboutWatermark, CrossCameraTrackingText.VideoExport, McMessageBoxButton.YesNo, MessageBoxType.Success) ==
                                        MessageBoxResult.Yes;
            if (isAddingWatermarkRequested)
            {
                string pathToLogo;
                // If the user agrees but no watermark path is obtained, the empty parameters are
                // returned.
                if (WatermarkHelper.TryGetPathToWatermark(out pathToLogo))
                {
                    var watermarkSize = WatermarkHelper.GetWatermarkSize(pathToLogo, true);
                    watermarkParameters = new WatermarkParameters(true, pathToLogo, watermarkSize);
                }
            }
            return watermarkParameters;
        }

        private ArchiveEncryptionSettings GetArchiveEncryptionSettings(ExportType exportType)
        {
            // Encryption is offered only for Mcm; other formats are always exported unencrypted.
            if (exportType != ExportType.Mcm) return ArchiveEncryptionSettings.CreateNotEncryptedSettings();

            var viewModel = new ArchiveEncryptionSettingsVm();
            var windowOption = new WindowPresenterOptions(false, WindowBottomButtons.Ok, WindowPresenterColorScheme.Light, true);
            // The result of the dialog is not checked, so the settings are read from the view
            // model whichever button closed it.
            new WindowPresenter().ShowOkCancel(viewModel, windowOption);

            return viewModel.EncryptionSettings;
        }
    }
}
