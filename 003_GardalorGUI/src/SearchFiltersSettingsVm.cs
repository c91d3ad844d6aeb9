/*
 * Creates one SearchFilterItemVm per supported filter type and reacts to their events. Opening an
 * item shows a modal OK/Cancel dialog for its type, and clearing an item marks it not applied and
 * clears the underlying search filter. Each change from a dialog or a clear is raised again as
 * SettingsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GUISDK;
using GUISDK.GuiEngine;
using GUISDK.Helpers;
using CommonTools.Indexing;

namespace Gardalor.GUI
{
	internal class SearchFiltersSettingsVm : BaseViewModel, IDisposable
	{
		/// <summary>
		/// Fixed order of filter types, which sets the order of SearchSettings and the order in
		/// which Reset clears them.
		/// </summary>
		private readonly IReadOnlyCollection<SearchFilterType> _availableFilterType =
			new List<SearchFilterType> { SearchFilterType.FootPath, SearchFilterType.LineDetect };

		public event Action SettingsChanged;
		public List<SearchFilterItemVm> SearchSettings { get; }

		private IUnifiedSearchFiltersManager _filterManager;
		private SearchFilterVm _searchFilterVm;
		private IWindowPresenter _windowPresenter;

		public SearchFiltersSettingsVm(IUnifiedSearchFiltersManager filterManager, IWindowPresenter windowPresenter)
		{
			_filterManager = filterManager;
			_windowPresenter = windowPresenter;
			SearchSettings = new List<SearchFilterItemVm>();
			foreach (var availableFilter in _availableFilterType)
			{
				SearchSettings.Add(new SearchFilterItemVm(availableFilter));
			}

			Subscribe();
		}

		public void Dispose()
		{
			if (_searchFilterVm != null)
			{
				_searchFilterVm.SettingsChanged -= RaiseSettingsChanged;
				_searchFilterVm.Dispose();
			}

			foreach (var filter in SearchSettings)
			{
				filter.SettingsOpened -= ShowSharedFilterSettings;
				filter.SettingsCleared -= ClearSearchFilterSettings;
				filter.Dispose();
			}

			SearchSettings.Clear();
		}

		/// <summary>
		/// Clears one type at a time, so SettingsChanged fires once per type, twice for the two
		/// types listed.
		/// </summary>
		public void Reset()
		{
			foreach (var filterType in _availableFilterType)
			{
				ClearSearchFilterSettings(filterType);
			}
		}

		private void Subscribe()
		{
			foreach (var settings in SearchSettings)
			{
				settings.SettingsOpened += ShowSharedFilterSettings;
				settings.SettingsCleared += ClearSearchFilterSettings;
			}
		}

		private void RaiseSettingsChanged()
		{
			SettingsChanged?.Invoke();
		}

		private void ClearSearchFilterSettings(SearchFilterType filterType)
		{
			var viewModel = SearchSettings.FirstOrDefault(f => f.FilterType == filterType);
			viewModel.AreSettingsApplied = false;
			_filterManager.InteractiveSearchLogic.GetSearchFilter(filterType)?.ClearSettings();
			SettingsChanged?.Invoke();
		}
		/// <summary>
		/// Only the latest dialog view model is tracked; the previous one is unsubscribed before
		/// being replaced, so its later changes no longer raise SettingsChanged.
		/// </summary>
		private void ShowSharedFilterSettings(SearchFilterType filterType)
		{
			var viewModel = SearchSettings.FirstOrDefault(f => f.FilterType == filterType);

			if (_searchFilterVm != null)
			{
				_searchFilterVm.SettingsChanged -= RaiseSettingsChanged;
			}

			_searchFilterVm = new SearchFilterVm(viewModel, _filterManager);
			_searchFilterVm.SettingsChanged += RaiseSettingsChanged;

			var windowOptions = new WindowPresenterOptions(isModeless: false, bottomButtons: WindowBottomButtons.OkCancel,
				colorScheme: WindowPresenterColorScheme.LightBlueDarkBlue, useSizingGripperCursor: true);

			_windowPresenter.ShowOkCancel(_searchFilterVm, windowOptions);
		}
	}
}
