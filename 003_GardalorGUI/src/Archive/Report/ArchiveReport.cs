/*
 * Monthly archive report that shows, for the channels checked in a settings tree, which days of a
 * month have archived recordings. The report base class validates input, captures the checked
 * channel ids as the report state and calls BuildReportInBackgroundThread, which always builds the
 * current month. Paging in the table raises NeedBuildForInterval. That shifts the stored _fromDate
 * and _toDate by a month and rebuilds on a pool task, cancelling any earlier paging run. Export
 * opens a modal dialog over the same data getter and checked channels. Paging relies on a prior
 * build having set the stored range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.GUI.Archive.Report.ArchiveInfo;
using Gardalor.GUI.Archive.Report.Export;
using Gardalor.GUI.Archive.Report.Export.Services;
using Gardalor.GUI.Archive.Report.Settings;
using Gardalor.GUI.Archive.Report.TablePresentation;
using Gardalor.GUI.Reports;
using GUISDK;
using GUISDK.Controls;
using GUISDK.Reports;
using Localization;

namespace Gardalor.GUI.Archive.Report
{
    /// <summary>
    /// Отчет по интервалам работы архива.
    /// </summary>
    [Guid(ArchiveReportFakePluginId)]
    [ReportLocalizedName("GUI.Archive.Report.Title")]
    public sealed class ArchiveReport : BaseReport<List<Guid>>, IPluginReport
    {
        /// <summary>
        /// Статический идентификатор плагина отчета по интервалам работы архива.
        /// Необходим, так как плагин не относится к отчетам определенного плагина и это реалезуется схожесть поведению с отчетами этого типа.
        /// Реализация через подмену существующего идентификатора плагина - основополагающего плагина сделана, но беспокдит проблема совместимости с будущими версиями.
        /// </summary>
        private const string ArchiveReportFakePluginId = "4A53DF62-E5E1-42AF-90FE-5A3BCFF60FFA";

        private readonly ArchiveIntervalsProvider _archiveIntervalsProvider;
        private readonly TablePresentationView _tablePresentationView;
        private readonly TablePresentationViewModel _tablePresentationViewModel;
        private readonly SettingsView _settingsView;
        private readonly CheckableChannelTreeBuilder _channelsTreeBuilder;
        private readonly DetailedArchiveChannelInfosGetter _detailedArchiveChannelInfosGetter;

        public ArchiveReport(ArchiveIntervalsProvider archiveIntervalsProvider, 
                IChannelsConfigReader channelsConfigReader, 
                ArchiveInfoService archiveInfoService)
        {
            _archiveIntervalsProvider = archiveIntervalsProvider;
            _detailedArchiveChannelInfosGetter = new DetailedArchiveChannelInfosGetter(archiveIntervalsProvider, channelsConfigReader, archiveInfoService);
            _channelsTreeBuilder = new CheckableChannelTreeBuilder();

            _tablePresentationView = new TablePresentationView();
            _tablePresentationViewModel = new TablePresentationViewModel();
            _tablePresentationView.DataContext = _tablePresentationViewModel;
            // Paging requests from the table are routed back here, because only the report holds
            // the current range and the checked channels.
            _tablePresentationViewModel.NeedBuildForInterval += OnNeedBuildForInterval;

            _settingsView = new SettingsView();
            var settingsViewModel = new SettingsViewModel();
            _settingsView.DataContext = settingsViewModel;
            settingsViewModel.ShowExportView += OnShowExportView;
            var channelsRootSecObject = channelsConfigReader.RootSecObject;
            var channelsFullConfigs = channelsConfigReader.GetAllConfigs();
            // The channel tree is filled once, here, from the configs read at construction.
            InitializeChannelTree(channelsRootSecObject, channelsFullConfigs);
        }

        public bool Initialized { get; set; }

	    public override object GetSettingsControl()
        {
            return _settingsView;
        }

        public override object GetPresentationControl()
        {
            return _tablePresentationView;
        }

        public void Initialize(IPluginClientToolSet pluginClientReportSettings, IPluginReportSettings pluginReportSettings, IFullScreenController fullScreenController)
        {
        }

        public override Guid PluginId => Guid.Parse(ArchiveReportFakePluginId);

        public override void Dispose()
        {
            _channelsTreeBuilder.Dispose();
            base.Dispose();
        }

        protected override bool IsInvalidInputParams(out ReportBuildingException exception)
        {
            // With no checked channels the build is rejected with a localized message and the
            // table is emptied, so rows from an earlier build do not stay beside the error.
            if (!_channelsTreeBuilder.GetCheckedChannelsGuids().Any())
            {
                exception = new ReportBuildingException(LocalizationManager.Instance.Translate("GUI.Report.MessageNoZones"));
                _tablePresentationViewModel.DetailedArchiveChannelInfos.Clear();
                return true;
            }

            exception = null;
            return false;
        }

        /// <summary>
        /// The report state is the list of checked channel ids when the build starts; paging later
        /// re-reads the tree instead.
        /// </summary>
        protected override List<Guid> CreateReportState()
        {
            return _channelsTreeBuilder.GetCheckedChannelsGuids();
        }

        /// <summary>
        /// Range of the month currently shown, shared by the initial build and paging; _fromDate is
        /// the 1st and _toDate the last day, both at midnight.
        /// </summary>
        private DateTime _fromDate;
        private DateTime _toDate;
        /// <summary>
        /// Token source of the latest paging run; each new paging request cancels it and replaces
        /// it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        protected override void BuildReportInBackgroundThread(List<Guid> pluginReportState, IReportBuildingContext reportBuildingContext)
        {
            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
            }
            
            // Current month in local time, e.g. a 30-day month yields day 1 through day 30 at
            // midnight.
            var nowMonth = DateTime.Now.Month;
            var nowYear = DateTime.Now.Year;

            var fromDate = new DateTime(nowYear, nowMonth, 1);
            int daysToBuilding = DateTime.DaysInMonth(fromDate.Year, fromDate.Month);
            var toDate = new DateTime(nowYear, nowMonth, daysToBuilding);

            _fromDate = fromDate;
            _toDate = toDate;

            // Waits on Result, so this background thread stays busy until the infos are loaded and
            // presented, and success is raised only after that.
            var detailedArchiveChannelInfos = _detailedArchiveChannelInfosGetter.GetAsync(pluginReportState, _fromDate, _toDate);
            _tablePresentationViewModel.Present(reportBuildingContext, detailedArchiveChannelInfos.Result, fromDate, toDate);
            RaiseSuccesCompletedSync();
        }

        private async void PresentNextStepReport(DirectionStep directionStep)
        {
            // Marks the table as rebuilding by paging until the task ends or is cancelled.
            _tablePresentationViewModel.IsReportBuildingByPagination = true;

            // Cancels any paging run still in progress so its late results do not overwrite the
            // new month; the new source gives this run its own token.
            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
            }

            _cancellationTokenSource = new CancellationTokenSource();

            var reportContext = new ReportBuildingContext(_cancellationTokenSource);

            // The enum's integer value is the month offset. _fromDate stays on the 1st, but
            // AddMonths clamps the end day, so the last day is recomputed: a 30th moved into a
            // 31-day month stays the 30th and is then reset to the 31st.
            _fromDate = _fromDate.Date.AddMonths((int) directionStep);
            _toDate = _toDate.AddMonths((int)directionStep);

            int daysToBuilding = DateTime.DaysInMonth(_toDate.Year, _toDate.Month);

            _toDate = new DateTime(_toDate.Year, _toDate.Month, daysToBuilding);

            try
            {
                // Loading and presenting run on a pool thread, and Present marshals collection
                // changes to the UI itself. Checked channels are re-read from the tree, so paging
                // follows the current checks rather than those of the first build.
                await Task.Run(() =>
                {
                    var detailedArchiveChannelInfos = _detailedArchiveChannelInfosGetter.GetAsync(_channelsTreeBuilder.GetCheckedChannelsGuids(), _fromDate, _toDate);
                    _tablePresentationViewModel.Present(reportContext, detailedArchiveChannelInfos.Result, _fromDate, _toDate);
                }, _cancellationTokenSource.Token);

                _tablePresentationViewModel.IsReportBuildingByPagination = false;
            }
            catch (TaskCanceledException)
            {
                // A cancelled run only clears the flag; the run that cancelled it manages its own
                // state.
                _tablePresentationViewModel.IsReportBuildingByPagination = false;
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "PresentNextStepReport");
                _tablePresentationViewModel.IsReportBuildingByPagination = false;
            }
        }

        private void OnNeedBuildForInterval(object sender, DirectionStep directionStep)
        {
            PresentNextStepReport(directionStep);
        }

        private void InitializeChannelTree(ISecObjectDescription rootSecObjectDescription, IEnumerable<ChannelFullConfig> channelsConfigs)
        {
            if (rootSecObjectDescription == null)
            {
                throw new ArgumentNullException(nameof(rootSecObjectDescription));
            }

            if (channelsConfigs == null)
            {
                throw new ArgumentNullException(nameof(channelsConfigs));
            }

            // Keeps channels whose real-time viewing is forbidden for the current user's group or
            // whose archive viewing is not forbidden, and passes their ids to the tree builder.
            var underRootModuleChannelGuids = channelsConfigs
                .Where(config => config.Bindings.IsRealTimeForbidden(Support.AuthBase.CurrentUser.Group) || !config.Bindings.IsArchiveForbidden(Support.AuthBase.CurrentUser.Group))
                .Select(config => config.ChDef.Id)
                .ToList();

            _channelsTreeBuilder.BuildChannelsTree(_settingsView.ChannelTree, rootSecObjectDescription, underRootModuleChannelGuids, false);
        }

        private void OnShowExportView(object sender, EventArgs eventArgs)
        {
            // Export is refused with an info message when no channel is checked, matching the
            // build check.
            if (!_channelsTreeBuilder.GetCheckedChannelsGuids().Any())
            {
                GUIcommon.ShowInfo(LocalizationManager.Instance.Translate("GUI.Report.MessageNoZones"));
                return;
            }

            var saveToFileDialogService = new SaveToFileDialogService();
            var fileWriterService = new FileWriterService();
            var processService = new ProcessService();

            var exportViewModel = new ExportViewModel(_archiveIntervalsProvider,
                _detailedArchiveChannelInfosGetter,
                _channelsTreeBuilder.GetCheckedChannelsGuids(),
                saveToFileDialogService, fileWriterService, processService);

            var window = CreateWindowWithContent(new ExportView()
            {
                DataContext = exportViewModel
            }, Strings.GUI.Archive.Report.ExportDialogTitle);

            window.ShowDialog();
        }

        private static Window CreateWindowWithContent(ICloseableContent content, string title)
        {
            var window = new McStyledWindow
            {
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                SizeToContent = SizeToContent.WidthAndHeight,
                Content = content,
                Title = title,
                Owner = null
            };

            // The content's Closed event closes the hosting window, so the export view can end the
            // dialog without a reference to the window.
            content.Closed += () => window.Close();
            return window;
        }
    }
}
