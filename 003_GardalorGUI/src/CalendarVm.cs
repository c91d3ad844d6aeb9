using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Gardalor.Archiving;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    /// <summary>
    /// Календарь архива: выбранные дата и время для поиска кадра и дни месяца, в которые у каналов сетки есть архив.
    /// </summary>
    public class CalendarVm : BaseViewModel, IDisposable
    {
        private readonly ArchiveGridSyncManager _archiveGridSyncManager;
        private IArchiveIntervalsProvider _archiveIntervalsProvider;
        private DateTime? _loadedMonthUtc;
        private bool _isDisposed;

        public CalendarVm(ArchiveGridSyncManager archiveGridSyncManager)
        {
            _archiveGridSyncManager = archiveGridSyncManager;
            FindCommand = new RelayCommand(o => DateFindExecuted?.Invoke());
        }

        /// <summary>
        /// Пользователь просит найти кадр на выбранное время.
        /// </summary>
        public event Action DateFindExecuted;

        public ICommand FindCommand { get; }

        public ObservableCollection<DateTime> DaysWithArchive { get; } = new ObservableCollection<DateTime>();

        public DateTime DateTimeUtcPickerValue
        {
            get => NotifyPropertyGet(() => DateTimeUtcPickerValue);
            set
            {
                NotifyPropertySet(() => DateTimeUtcPickerValue, value);
                LoadDaysWithArchiveIfMonthChanged();
            }
        }

        public void SetArchiveIntervalsProvider(IArchiveIntervalsProvider archiveIntervalsProvider)
        {
            _archiveIntervalsProvider = archiveIntervalsProvider;
            _loadedMonthUtc = null;
            LoadDaysWithArchiveIfMonthChanged();
        }

        public void Dispose()
        {
            _isDisposed = true;
            DateFindExecuted = null;
        }

        private async void LoadDaysWithArchiveIfMonthChanged()
        {
            var monthUtc = new DateTime(DateTimeUtcPickerValue.Year, DateTimeUtcPickerValue.Month, 1, 0, 0, 0, DateTimeKind.Utc);
            if (_archiveIntervalsProvider == null || _loadedMonthUtc == monthUtc)
            {
                return;
            }

            _loadedMonthUtc = monthUtc;
            List<Guid> channelIds = _archiveGridSyncManager.GetSelectedChannels().Distinct().ToList();
            List<ArchiveDateTimeInterval> intervals;
            try
            {
                intervals = await _archiveIntervalsProvider.GetArchiveIntervalsAsync(channelIds, monthUtc, monthUtc.AddMonths(1));
            }
            catch (Exception exception)
            {
                ExceptionHandler.HandleException(exception, "");
                _loadedMonthUtc = null;
                return;
            }

            if (_isDisposed || _loadedMonthUtc != monthUtc)
            {
                return;
            }

            DaysWithArchive.Clear();
            foreach (DateTime day in GetDays(intervals, monthUtc))
            {
                DaysWithArchive.Add(day);
            }
        }

        private static IEnumerable<DateTime> GetDays(List<ArchiveDateTimeInterval> intervals, DateTime monthUtc)
        {
            DateTime monthEndUtc = monthUtc.AddMonths(1);
            return intervals
                .SelectMany(interval =>
                {
                    DateTime from = interval.StartArchiveDateTime < monthUtc ? monthUtc : interval.StartArchiveDateTime;
                    DateTime to = interval.EndArchiveDateTime > monthEndUtc ? monthEndUtc : interval.EndArchiveDateTime;
                    var days = new List<DateTime>();
                    for (DateTime day = from.Date; day <= to && day < monthEndUtc; day = day.AddDays(1))
                    {
                        days.Add(day);
                    }

                    return days;
                })
                .Distinct()
                .OrderBy(day => day);
        }
    }
}
