/*
 * Holds the rows, columns and labels of the monthly archive table and fills them from a background
 * thread. Present is called off the UI thread, and every collection change goes through the
 * context's InvokeUiSync so the bound collections are changed on the UI thread. It clears the
 * table and adds the fixed system columns. It then adds channel rows one at a time and one column
 * per day of the range, checking for cancellation after each day column. Paging commands only
 * raise NeedBuildForInterval with the direction; the report does the rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Input;
using Gardalor.Config;
using Gardalor.GUI.Archive.Report.ArchiveInfo;
using Gardalor.GUI.Archive.Report.TablePresentation.DataGrid;
using Gardalor.GUI.Archive.Report.TablePresentation.Extensions;
using Gardalor.GUI.Reports;
using GUISDK;
using GUISDK.Reports;
using Localization;

namespace Gardalor.GUI.Archive.Report.TablePresentation
{
    internal sealed class TablePresentationViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Pause in milliseconds after each row is added, e.g. 50 channels add one second to a
        /// build.
        /// </summary>
        private const int UpdateCollectionSleep = 20;
        private readonly ColumnBuilder _columnBuilder;
        private string _dateTimeIntervalInfo;
        private string _monthName;
        private bool _isReportBuildingByPagination;

        public event EventHandler<DirectionStep> NeedBuildForInterval;

        public TablePresentationViewModel()
        {
            _columnBuilder = new ColumnBuilder();
            DetailedArchiveChannelInfos = new ObservableCollection<DetailedArchiveChannelInfo>();
            ColumnsCollection = new ObservableCollection<CustomDataGridColumn>();
            MoveToLeftCommand = new RelayCommand(OnMoveToLeftCommand);
            MoveToRightCommand = new RelayCommand(OnMoveToRightCommand);
        }

        /// <summary>
        /// Bound as the grid's item source; Present clears and refills it in place.
        /// </summary>
        public ObservableCollection<DetailedArchiveChannelInfo> DetailedArchiveChannelInfos { get; set; }

        public ObservableCollection<CustomDataGridColumn> ColumnsCollection { get; set; }

        public string DateTimeIntervalInfo
        {
            get { return _dateTimeIntervalInfo; }
            internal set
            {
                if (value == _dateTimeIntervalInfo)
                    return;
                _dateTimeIntervalInfo = value;
                OnPropertyChanged();
            }
        }

        public string MonthName
        {
            get { return _monthName; }
            internal set
            {
                if (value == _monthName)
                    return;
                _monthName = value;
                OnPropertyChanged();
            }
        }

        public bool IsReportBuildingByPagination
        {
            get { return _isReportBuildingByPagination; }
            internal set
            {
                if (value == _isReportBuildingByPagination)
                    return;
                _isReportBuildingByPagination = value;
                OnPropertyChanged();
            }
        }

        public ICommand MoveToLeftCommand { get;}
        public ICommand MoveToRightCommand { get; }

        public void Present(IReportBuildingContext reportBuildingContext, List<DetailedArchiveChannelInfo> archiveChannelInfos, DateTime fromDate, DateTime toDate)
        {
            // The month name is taken from fromDate and follows the current culture.
            MonthName = Strings.GUI.Archive.Report.MonthNameHeader + " " + fromDate.ToMonthName();
            
            reportBuildingContext.InvokeUiSync(() =>
            {
                DetailedArchiveChannelInfos.Clear();
                ColumnsCollection.Clear();
            });

            DateTimeIntervalInfo = $"{fromDate.ToShortDateString()} - {toDate.ToShortDateString()}";
            
            reportBuildingContext.InvokeUiSync(() =>
            {
                foreach (var customDataGridColumn in _columnBuilder.BuildSystemColumns())
                {
                    ColumnsCollection.Add(customDataGridColumn);
                }
            });

            // Each row is added in its own UI call followed by a pause, so the UI thread is
            // released between rows.
            foreach (var detailedArchiveChannelInfo in archiveChannelInfos)
            {
                reportBuildingContext.InvokeUiSync(() =>
                {
                    DetailedArchiveChannelInfos.Add(detailedArchiveChannelInfo);
                });

                Thread.Sleep(UpdateCollectionSleep);
            }

            // i is captured by the lambda and incremented inside it, so the first day's column
            // gets index 0 and each later day the next index.
            var i = 0;
            foreach (var day in DateExtensions.EachDay(fromDate, toDate))
            {
                reportBuildingContext.InvokeUiSync(() =>
                {
                    var customDataGridColumn = _columnBuilder.BuildArchivedDayColumn(day, fromDate, toDate, i++);
                    ColumnsCollection.Add(customDataGridColumn);
                });

                // Checked after each day column, so a cancelled paging run stops partway with only
                // some day columns added.
                reportBuildingContext.ThrowIfCancellationRequested();
            }
        }

        private void OnMoveToRightCommand(object obj)
        {
            OnNeedBuildForInterval(DirectionStep.NextMonth);
        }

        private void OnMoveToLeftCommand(object obj)
        {
            OnNeedBuildForInterval(DirectionStep.PreviousMonth);
        }

        /// <summary>
        /// The report subscribes and rebuilds the table for the adjacent month.
        /// </summary>
        private void OnNeedBuildForInterval(DirectionStep e)
        {
            NeedBuildForInterval?.Invoke(this, e);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
