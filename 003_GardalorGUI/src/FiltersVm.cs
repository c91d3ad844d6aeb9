using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    /// <summary>
    /// Фильтры событий панели ТАЛ: по одному на каждый вид событий, все выключены в начале.
    /// </summary>
    internal class FiltersVm : BaseViewModel
    {
        public FiltersVm()
        {
            Filters = new ObservableCollection<FilterVm>(Enum.GetValues(typeof(FilterAction)).Cast<FilterAction>().Select(filterType => new FilterVm(filterType)));
        }

        public ObservableCollection<FilterVm> Filters { get; }

        public List<FilterAction> ActiveFilters => Filters.Where(filter => filter.IsActive).Select(filter => filter.FilterType).ToList();

        /// <summary>
        /// Включён хотя бы один фильтр событий (не только движения).
        /// </summary>
        public bool AreEventsActive
        {
            get => NotifyPropertyGet(() => AreEventsActive);
            set => NotifyPropertySet(() => AreEventsActive, value);
        }
    }
}
