/*
 * Backs the general search settings panel, holding the selected channel GUIDs, the search time
 * interval and the per-filter settings, and raises FilterChanged when any of them changes. A
 * channel selection flows from the checkable tree builder into SelectedChannels, then to the
 * filter manager's shared search filter, and then into UpdateSettingsAvailable, which turns each
 * filter type's availability on or off. InitializeChannelsTreeAsync builds the tree and checks all
 * available channels. ResetSettingsAsync repeats that selection path without rebuilding the tree.
 * GetCurrentInteractiveSearchParamsAsync combines the current UTC time range and the selected
 * channels into search parameters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Config;
using GUISDK;
using GUISDK.Controls.DateTimeSelector;
using GUISDK.GuiEngine;
using GUISDK.Helpers;
using static ExceptionHandler;

namespace Gardalor.GUI
{
	internal class GeneralSettingsVm : BaseViewModel, IDisposable
	{
		/// <summary>
		/// Above this many selected channels IsCamerasCountSuboptimal becomes true; for example 6
		/// channels set it and 5 do not.
		/// </summary>
		private const int MaxOptimalCamerasCount = 5;

		private readonly IUnifiedSearchFiltersManager _filterManager;
		private readonly ICommonConfigReader _commonConfigReader;
		private readonly CheckableChannelTreeBuilder _channelsTreeBuilder;

		private readonly CommonTools.Indexing.SearchFilterType _searchFilterType;

		/// <summary>
		/// Set by the first SetTime call so later SetTime calls leave the interval alone;
		/// ResetSettingsAsync sets the time on the selector directly and is not held back by this
		/// flag.
		/// </summary>
		private bool _isDateTimeInitialized;

		public event Action FilterChanged;

		public GeneralSettingsVm(IUnifiedSearchFiltersManager filterManager, ICommonConfigReader commonConfigReader,
			IWindowPresenter windowPresenter, CommonTools.Indexing.SearchFilterType searchFilterType)
		{
			_filterManager = filterManager;
			_commonConfigReader = commonConfigReader;

			TimeSelectorVm = new TimeSelectorWithScalesVm();
			TimeSelectorVm.SelectedTimeIntervalChanged += RaiseSelectedTimeIntervalChanged;

			SelectedChannels = new List<Guid>();
			_channelsTreeBuilder = new CheckableChannelTreeBuilder();
			_channelsTreeBuilder.CheckedStateChanged += OnCheckedStateChangedAsync;

			SearchFiltersSettingsVm = new SearchFiltersSettingsVm(_filterManager, windowPresenter);
			SearchFiltersSettingsVm.SettingsChanged += RaiseSettingsChanged;

			_searchFilterType = searchFilterType;
		}

		public List<Guid> SelectedChannels
		{
			get { return NotifyPropertyGet(() => SelectedChannels); }
			// Each assignment also rebuilds the count text, recomputes the suboptimal flag and
			// raises FilterChanged, even when the same list is assigned again.
			set
			{
				NotifyPropertySet(() => SelectedChannels, value);
				ChannelsDescription = $" {SelectedChannels.Count} {Localization.Strings.Plugins.InteractiveSearch.Item}.";
				IsCamerasCountSuboptimal = SelectedChannels.Count > MaxOptimalCamerasCount;
				FilterChanged?.Invoke();
			}
		}

		public string ChannelsDescription
		{
			get { return NotifyPropertyGet(() => ChannelsDescription); }
			set { NotifyPropertySet(() => ChannelsDescription, value); }
		}

		public TimeSelectorWithScalesVm TimeSelectorVm
		{
			get { return NotifyPropertyGet(() => TimeSelectorVm); }
			set { NotifyPropertySet(() => TimeSelectorVm, value); }
		}

		public SearchFiltersSettingsVm SearchFiltersSettingsVm
		{
			get { return NotifyPropertyGet(() => SearchFiltersSettingsVm); }
			private set { NotifyPropertySet(() => SearchFiltersSettingsVm, value); }
		}

		public bool IsCamerasCountSuboptimal
		{
			get { return NotifyPropertyGet(() => IsCamerasCountSuboptimal); }
			set { NotifyPropertySet(() => IsCamerasCountSuboptimal, value); }
		}

		/// <summary>
		/// Set only in InitializeChannelsTreeAsync from the manager's available channel list;
		/// ResetSettingsAsync leaves it unchanged.
		/// </summary>
		public int AvailableChannelsCount { get; private set; }

		/// <summary>
		/// Each handler is unsubscribed before the object it was attached to is disposed.
		/// </summary>
		public void Dispose()
		{
			_channelsTreeBuilder.CheckedStateChanged -= OnCheckedStateChangedAsync;
			_channelsTreeBuilder.Dispose();
			TimeSelectorVm.SelectedTimeIntervalChanged -= RaiseSelectedTimeIntervalChanged;
			TimeSelectorVm.Dispose();
			SearchFiltersSettingsVm.SettingsChanged -= RaiseSettingsChanged;
			SearchFiltersSettingsVm.Dispose();
		}

		/// <summary>
		/// Clears the filter settings first, then selects every available channel again, checks
		/// them in the tree, pushes them to the shared filter and recomputes filter availability
		/// before restoring the time range.
		/// </summary>
		public async Task ResetSettingsAsync(DateTime startTime, DateTime endTime)
		{
			SearchFiltersSettingsVm.Reset();
			SelectedChannels = await _filterManager.GetAvailableChannelsAsync(_searchFilterType);
			_channelsTreeBuilder.SetCheckedChannelsByGuid(SelectedChannels);
			await _filterManager.UpdateSharedSearchFilterAsync(SelectedChannels);
			await UpdateSettingsAvailable();
			TimeSelectorVm.SetTime(startTime, endTime);
		}

		public async Task InitializeChannelsTreeAsync(IExtendedTree extendedTree)
		{
			// When no common config exists this is null and no tree nodes are built, but the
			// selection, the shared filter and availability are still updated below.
			var rootShell = GetChannelConfigOrDefault()?.RootSecObject;

			var availableChannels = await _filterManager.GetAvailableChannelsAsync(_searchFilterType);
			AvailableChannelsCount = availableChannels.Count;
			SelectedChannels = availableChannels;

			if (rootShell != null)
				_channelsTreeBuilder.BuildChannelsTree(extendedTree, rootShell, SelectedChannels, true);
			_channelsTreeBuilder.SetCheckedChannelsByGuid(SelectedChannels);
			_channelsTreeBuilder.ExpandAllTree(true);
			extendedTree.AfterInitializeTree();
			await _filterManager.UpdateSharedSearchFilterAsync(SelectedChannels);
			await UpdateSettingsAvailable();
		}

		public async Task<InteractiveSearchParams> GetCurrentInteractiveSearchParamsAsync(int currentTotalWantVisualizePerPage)
		{
			//UTC time should be used because time selector control shows current time including timezone
			var start = TimeSelectorVm.StartDateTimeLocal.ToUniversalTime();
			var end = TimeSelectorVm.EndDateTimeLocal.ToUniversalTime();

			return await _filterManager.GetCurrentInteractiveSearchParamsAsync(currentTotalWantVisualizePerPage, start, end, SelectedChannels);
		}

		public void SetTime(DateTime startTime, DateTime endTime)
		{
			if (_isDateTimeInitialized)
				return;

			TimeSelectorVm.SetTime(startTime, endTime);
			_isDateTimeInitialized = true;
		}

		/// <summary>
		/// An async void event handler, so exceptions are caught here because they cannot reach the
		/// event raiser. It reads the checked GUIDs from the tree and runs the same update path as
		/// initialization.
		/// </summary>
		private async void OnCheckedStateChangedAsync(CheckableChannelTreeViewModel checkableChannelTreeViewModel)
		{
			try
			{
				SelectedChannels = _channelsTreeBuilder.GetCheckedChannelsGuids();
				await _filterManager.UpdateSharedSearchFilterAsync(SelectedChannels);
				await UpdateSettingsAvailable();
			}
			catch (Exception e)
			{
				HandleInteractiveException(e, "Error when choosing cameras to search {2C9D46C0-EED8-49B9-9C0C-24D0698BA733}");
			}
		}

		private void RaiseSelectedTimeIntervalChanged()
		{
			FilterChanged?.Invoke();
		}

		private void RaiseSettingsChanged()
		{
			FilterChanged?.Invoke();
		}

		/// <summary>
		/// FootPath is available only with exactly one selected channel, so 0 or 2 channels disable
		/// it. LineDetect availability is asked of the filter manager for the current channels and
		/// filter type. FilterChanged is raised once after the loop.
		/// </summary>
		private async Task UpdateSettingsAvailable()
		{
			foreach (var settings in SearchFiltersSettingsVm.SearchSettings)
			{
				if (settings.FilterType == CommonTools.Indexing.SearchFilterType.FootPath)
				{
					settings.IsSearchAvailable = SelectedChannels.Count == 1;
				}

				if (settings.FilterType == CommonTools.Indexing.SearchFilterType.LineDetect)
				{
					settings.IsSearchAvailable = await _filterManager.IsLineCrossSearchEnabled(SelectedChannels, _searchFilterType);
				}
			}

			FilterChanged?.Invoke();
		}

		private ChannelsConfig GetChannelConfigOrDefault()
		{
			// Returns null when no common config exists, which InitializeChannelsTreeAsync treats
			// as having no tree to build.
			return _commonConfigReader.ConfigExists ? _commonConfigReader.GetCommonConfig().ChannelsConfig : null;
		}
	}
}
