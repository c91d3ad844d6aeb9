/*
 * Drives the archive export panel. It holds the chosen local date range and loads archive
 * intervals around the month the date picker shows. An export asks for a target file, fetches
 * per-channel archive details for the range, turns them into CSV text, writes it as UTF-8 with a
 * byte order mark and can open the file afterwards. One CancellationTokenSource field is shared by
 * start and stop: each start cancels the previous source and creates a new one, and stop cancels
 * the current one. Only the file write observes that token. ExportStarted and ExportStatus report
 * progress to the view through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Input;
using Gardalor.Archiving;
using Gardalor.GUI.Archive.Report.ArchiveInfo;
using Gardalor.GUI.Archive.Report.Export.Interfaces;
using static Localization.Strings.AutoVPRSPlugin;
using EventsWindowExport = Localization.Strings.GUI.EventsWindow.Export;
using ReportStrings = Localization.Strings.GUI.Archive.Report;

namespace Gardalor.GUI.Archive.Report.Export
{
    internal sealed class ExportViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// These localized strings are read once, when the type is first used, so a later change of
        /// UI language doesn't reach them.
        /// </summary>
        private static readonly string FileFilter = ExportControlMain.CSVFiles;
        private static readonly string FileTitle = EventsWindowExport.SaveDialogTitle;
        private static readonly string FileNameLocalization = ReportStrings.ExportFileName;
        private static readonly string ExportStatusFinished = ReportStrings.ExportFinished;
        
        private readonly ArchiveIntervalsProvider _archiveIntervalsProvider;
        private readonly DetailedArchiveChannelInfosGetter _detailedArchiveChannelInfosGetter;
        /// <summary>
        /// Channel ids for both interval loading and export, kept by reference, so later changes to
        /// the caller's list show up in later calls.
        /// </summary>
        private readonly List<Guid> _channels;
        private readonly ISaveToFileDialogService _saveToFileDialogService;
        private readonly IFileWriterService _fileWriterService;
        private readonly IProcessService _processService;

        private DateTime _dateTimeLocalStart;
        private DateTime _dateTimeLocalEnd;
        
        private bool _exportStarted;
        private string _exportStatus;

        private DateTime _minDateTimeLocal;
        private List<ArchiveDateTimeInterval> _archiveDateTimeIntervals;

        /// <summary>
        /// Starts as a fresh, uncancelled source so the first stop or start has something to
        /// cancel; it is replaced on each start.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public ExportViewModel(
            ArchiveIntervalsProvider archiveIntervalsProvider, 
            DetailedArchiveChannelInfosGetter detailedArchiveChannelInfosGetter,
            List<Guid> channels,
            ISaveToFileDialogService saveToFileDialogService,
            IFileWriterService fileWriterService,
            IProcessService processService)
        {
            _archiveIntervalsProvider = archiveIntervalsProvider ?? throw new ArgumentNullException(nameof(archiveIntervalsProvider));
            _detailedArchiveChannelInfosGetter = detailedArchiveChannelInfosGetter ?? throw new ArgumentNullException(nameof(detailedArchiveChannelInfosGetter));
            _channels = channels ?? throw new ArgumentNullException(nameof(channels));
            _saveToFileDialogService = saveToFileDialogService ?? throw new ArgumentNullException(nameof(saveToFileDialogService));
            _fileWriterService = fileWriterService ?? throw new ArgumentNullException(nameof(fileWriterService));
            _processService = processService ?? throw new ArgumentNullException(nameof(processService));

            // The default range is the last seven days ending now, and both bounds keep the
            // current time of day.
            DateTimeLocalEnd = DateTime.Now;
            DateTimeLocalStart = DateTime.Now.AddDays(-7);

            DisplayDateChangedCommand = new RelayCommand(OnDisplayDateChangedCommand);
            ExportStartCommand = new RelayCommand(OnExportStartCommand);
            ExportStopCommand = new RelayCommand(OnExportStopCommand);
        }

        public ICommand DisplayDateChangedCommand { get; set; }
        public ICommand ExportStartCommand { get; set; }
        public ICommand ExportStopCommand { get; set; }

        public bool OpenFileAfter { get; set; }

        public bool ExportStarted
        {
            get
            {
                return _exportStarted;
            }
            set
            {
                // Each setter raises PropertyChanged only when the value actually changes.
                if (value == _exportStarted)
                {
                    return;
                }

                _exportStarted = value;

                OnPropertyChanged(nameof(ExportStarted));
            }
        }

        public DateTime DateTimeLocalStart
        {
            get
            {
                return _dateTimeLocalStart;
            }
            set
            {
                if (value == _dateTimeLocalStart)
                {
                    return;
                }

                _dateTimeLocalStart = value;

                OnPropertyChanged(nameof(DateTimeLocalStart));
            }
        }

        public string ExportStatus
        {
            get
            {
                return _exportStatus;
            }
            set
            {
                if (value == _exportStatus)
                {
                    return;
                }

                _exportStatus = value;

                OnPropertyChanged(nameof(ExportStatus));
            }
        }

        public DateTime DateTimeLocalEnd
        {
            get
            {
                return _dateTimeLocalEnd;
            }
            set
            {
                if (value == _dateTimeLocalEnd)
                {
                    return;
                }

                _dateTimeLocalEnd = value;

                OnPropertyChanged(nameof(DateTimeLocalEnd));
            }
        }

        public DateTime MinDateTimeLocal
        {
            get
            {
                return _minDateTimeLocal;
            }
            set
            {
                if (value == _minDateTimeLocal)
                {
                    return;
                }
                _minDateTimeLocal = value;

                OnPropertyChanged(nameof(MinDateTimeLocal));
            }
        }

        public List<ArchiveDateTimeInterval> ArchiveDateTimeIntervals
        {
            get
            {
                return _archiveDateTimeIntervals;
            }
            set
            {
                // This compares by reference, so refilling the same list instance raises no
                // notification; a new list must be assigned.
                if (value == _archiveDateTimeIntervals)
                {
                    return;
                }

                _archiveDateTimeIntervals = value;

                OnPropertyChanged(nameof(ArchiveDateTimeIntervals));
            }
        }

        /// <summary>
        /// Clears the busy flag at once. A running export, now cancelled, leaves ExportStarted as it
        /// is when its write returns.
        /// </summary>
        private void OnExportStopCommand(object obj)
        {
            ExportStarted = false;
            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Runs when the calendar's displayed date changes. The parameter's text is parsed with the
        /// current culture, cut to midnight, treated as local and converted to UTC. Intervals are
        /// then loaded from one month before to one month after. For 15 March, this requests 15
        /// February to 15 April, each at local midnight expressed in UTC.
        /// </summary>
        private async void OnDisplayDateChangedCommand(object obj)
        {
            try
            {
                var dateTime = DateTime.Parse(obj.ToString());
                var utcDateTime = dateTime.Date.ToUniversalTime();
                var intervals = await _archiveIntervalsProvider.GetArchiveIntervalsAsync(
                    _channels,
                    utcDateTime.AddMonths(-1),
                    utcDateTime.AddMonths(1));

                ArchiveDateTimeIntervals = intervals;
            }
            catch (Exception exception)
            {
                exception.LogHandledException("Error occured while loading archive intervals for the export");
            }
        }

        /// <summary>
        /// The previous source is cancelled and replaced first, so a write still running from an
        /// earlier start is abandoned. Closing the dialog without a file returns before tracking,
        /// with ExportStarted cleared, and ExportStatus stays empty.
        /// </summary>
        private async void OnExportStartCommand(object obj)
        {
            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
            }
            _cancellationTokenSource = new CancellationTokenSource();
            var cancellationTokenSource = _cancellationTokenSource;

            ExportStatus = string.Empty;
            var fileNameTranslation = FileNameLocalization;
            // Slashes in the culture's short date are replaced because '/' can't appear in a file
            // name; 3/1/2024 becomes 3-1-2024.
            var fileNameFromDate = DateTimeLocalStart.ToShortDateString().Replace('/', '-');
            var fileNameToDate = DateTimeLocalEnd.ToShortDateString().Replace('/', '-');
            // The suggested name is the localized prefix, a space, then start_end.
            var fileName = fileNameTranslation + " " + fileNameFromDate + "_" + fileNameToDate;
            var params1 = new DialogParams
            {
                Filter = FileFilter,
                FileName = fileName,
                Title = FileTitle
            };

            var dialogResult = _saveToFileDialogService.ShowDialog(params1);
            if (!dialogResult.IsSuccessfully)
            {
                // A run cancelled above leaves the busy flag to this start, as it does to a stop.
                ExportStarted = false;
                return;
            }

            UsageTracker.Track("ExportArchive");
            ExportStarted = true;
            var exportHelper = new ExportHelper();
            // The fetch and the CSV build get no token, so a stop during them takes effect only at
            // the write.
            var result = await _detailedArchiveChannelInfosGetter
                .GetAsync(_channels, DateTimeLocalStart, DateTimeLocalEnd);

            var data = exportHelper.PrepareDataForExport(
                result,
                DateTimeLocalStart,
                DateTimeLocalEnd);
            
            var dataBytesWithBom = ConvertToUtf8WithBomBytes(data);
            var isSuccess = await _fileWriterService.WriteAsync(
                dialogResult.SelectedFileName,
                dataBytesWithBom,
                cancellationTokenSource.Token);

            // A stopped or superseded run leaves the busy flag to the stop or to the newer run.
            if (cancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            // This is reset after every write of the current run, whether it succeeded or not.
            ExportStarted = false;
            // FileWriterService turns errors and a cancelled write into false, so a failed or
            // stopped export ends here without the finished status.
            if (!isSuccess)
            {
                return;
            }

            // Catches a stop that arrived after the bytes were written: the file stays on disk,
            // but it is neither reported nor opened.
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            ExportStatus = ExportStatusFinished;
            if (!OpenFileAfter)
            {
                return;
            }

            // Opens the written file only when OpenFileAfter is set.
            _processService.Start(dialogResult.SelectedFileName);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Encoding.UTF8.GetBytes emits no preamble, so the UTF-8 byte order mark from GetPreamble
        /// is put in front, letting readers detect the encoding.
        /// </summary>
        private byte[] ConvertToUtf8WithBomBytes(string sourceString)
        {
            var preAmbleBytes = Encoding.UTF8.GetPreamble();
            var byteContent = Encoding.UTF8.GetBytes(sourceString);

            return preAmbleBytes.Concat(byteContent).ToArray();
        }
    }
}
