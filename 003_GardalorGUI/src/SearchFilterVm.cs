/*
 * Dialog view model for one filter's settings, shown with the SearchFilter view, whose settings
 * control comes from the manager's search logic for the item's type. OK marks the item applied and
 * saves the filter's settings, while Cancel rolls them back. Both paths raise SettingsChanged
 * before the base handling runs.
 */
using System;
using System.Threading.Tasks;
using GUISDK.GuiEngine;

namespace Gardalor.GUI
{
	[ViewAttribute(typeof(SearchFilter))]
	internal class SearchFilterVm : ViewModelWithOkCancelOptions
	{
		public event Action SettingsChanged;
		public Gardalor.Search.SearchFilterBaseUc FilterSetting { get; }

		private readonly SearchFilterItemVm _filter;
		private readonly Gardalor.Search.SearchFilterSdkBase _searchFilter;

		public SearchFilterVm(SearchFilterItemVm filter, IUnifiedSearchFiltersManager filterManager)
			: base(filter.SearchDescription, Localization.Strings.Plugins.InteractiveSearch.Filters.SearchSettingApplyButton)
		{
			_filter = filter;
			_searchFilter = filterManager.InteractiveSearchLogic.GetSearchFilter(filter.FilterType);
			FilterSetting = _searchFilter.SettingsUc;
		}

		protected override Task<bool> TryProcessOkAsync()
		{
			_filter.AreSettingsApplied = true;
			_searchFilter.SaveSettings();
			SettingsChanged?.Invoke();
			return base.TryProcessOkAsync();
		}

		protected override bool TryProcessCancel()
		{
			_searchFilter.CancelSettings();
			SettingsChanged?.Invoke();
			return base.TryProcessCancel();
		}

	}
}
