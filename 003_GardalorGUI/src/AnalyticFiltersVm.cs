/*
 * Builds the analytics filter list and keeps its "all" header consistent with the individual rows.
 * Rows are created for enabled analytics found in the current catalog, in the given order, and the
 * header is appended last. A row change recomputes the header as true, false or mixed (null). A
 * header change with a definite value is copied to every row. The two commands only raise the
 * closing and show-marks events for the owner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using static Localization.Strings.GUI.Archive;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    internal  class AnalyticFiltersVm : BaseViewModel
    {
        public AnalyticFiltersVm(List<Guid> enabledAnalysts)
        {
            Filters = new ObservableCollection<AnalyticFilterItemVm>();
            var analyticsGuids = AnalyticsCatalog.GetNamesByGuid(AnalyticsSource.GetCurrent());
            foreach (var analyst in enabledAnalysts)
            {
                // Analytics missing from the catalog get no row; a repeated identifier would get a
                // repeated row.
                if (analyticsGuids.ContainsKey(analyst))
                {
                    var item = new AnalyticFilterItemVm(analyst, analyticsGuids[analyst], isHeader: false);
                    item.ActiveStateChanged += UpdateActiveStateOfHeaderAnalytic;
                    Filters.Add(item);
                }
            }
            // Guid.Empty stands for no real analytic; the header is found by IsHeader, not by this
            // identifier.
            var allFilter = new AnalyticFilterItemVm(Guid.Empty, ArchiveBottomPanel.All, isHeader:true);
            allFilter.ActiveStateChanged += UpdateActiveStateOfAnalytics;
            Filters.Add(allFilter);



            CancelCommand = new RelayCommand(RaiseCancel);
            ShowMarksCommand = new RelayCommand(RaiseShowMarks);
        }

        public event Action AnalyticsClosing;

        public ICommand CancelCommand { get; }

        public ICommand ShowMarksCommand { get; }

        private void UpdateActiveStateOfHeaderAnalytic(object sender, AnalyticItemStateChangedEventArgs analyticItemStateChangedEventArgs)
        {
            bool? newOuterAnalyticState = null;
            int checkedCount = 0;
            foreach (var filter in Filters)
            {
                if (filter.IsHeader) continue;
                // Rows in the mixed state count as unchecked.
                if (!filter.IsActive.HasValue) continue;

                if(filter.IsActive.Value)
                    checkedCount++;
                
            }
            if (checkedCount == 0) newOuterAnalyticState = false;
            // Filters.Count - 1 is the number of rows besides the single header. Example: three
            // rows with two checked leave the header null; with no rows at all both tests pass and
            // the header ends true.
            if (checkedCount == Filters.Count - 1) newOuterAnalyticState = true;
            Filters.FirstOrDefault(filter => filter.IsHeader).IsActive = newOuterAnalyticState;
        }

        private void UpdateActiveStateOfAnalytics(object sender, AnalyticItemStateChangedEventArgs analyticItemStateChangedEventArgs)
        {
            bool? newState = analyticItemStateChangedEventArgs.CurrentState;
            // A header set to null by the method above stops here, so a mixed header never
            // overwrites the rows.
            if (!newState.HasValue) return;
            foreach (var filter in Filters)
            {
                if(filter.IsHeader) continue;
                filter.IsActive = newState.Value;
            }
        }


        #region Properties

        public ObservableCollection<AnalyticFilterItemVm> Filters
        {
            get { return NotifyPropertyGet(() => Filters); }
            set { NotifyPropertySet(() => Filters, value); }
        }
        #endregion

        private void RaiseCancel(object o)
        {
            AnalyticsClosing?.Invoke();
        }

        public event Action MarksShowing;

        private void RaiseShowMarks(object o)
        {
            MarksShowing?.Invoke();
        }
    }
}
