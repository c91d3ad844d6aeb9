/*
 * Represents one search filter type in the settings list. It picks the localized settings, search
 * and hint texts for its type and forwards the open and clear commands to its owner as events
 * carrying that type. Only FootPath and LineDetect have texts; any other type gets empty strings.
 * IsSearchAvailable and AreSettingsApplied are set from outside by the owning view models.
 */
using System;
using System.Windows.Input;
using GUISDK;
using GUISDK.Helpers;
using CommonTools.Indexing;

namespace Gardalor.GUI
{
	internal class SearchFilterItemVm : BaseViewModel, IDisposable
	{
		public event Action<SearchFilterType> SettingsOpened;
		public event Action<SearchFilterType> SettingsCleared;

		public ICommand OpenSettingsCommand { get; }
		public ICommand ClearSettingsToDefaultsCommand { get; }

		/// <summary>
		/// Computed from FilterType on every read rather than stored, so it raises no change
		/// notification.
		/// </summary>
		public string SearchTextHint { get => GetSearchTextHint(); }

		public string SettingsDescription
		{
			get { return NotifyPropertyGet(() => SettingsDescription); }
			set { NotifyPropertySet(() => SettingsDescription, value); }
		}

		public string SearchDescription
		{
			get { return NotifyPropertyGet(() => SearchDescription); }
			set { NotifyPropertySet(() => SearchDescription, value); }
		}

		public bool IsSearchAvailable
		{
			get { return NotifyPropertyGet(() => IsSearchAvailable); }
			set { NotifyPropertySet(() => IsSearchAvailable, value); }
		}

		public bool AreSettingsApplied
		{
			get { return NotifyPropertyGet(() => AreSettingsApplied); }
			set { NotifyPropertySet(() => AreSettingsApplied, value); }
		}

		public SearchFilterType FilterType
		{
			get { return NotifyPropertyGet(() =>  FilterType); }
			set { NotifyPropertySet(() => FilterType, value); }
		}

		public SearchFilterItemVm(SearchFilterType filterType)
		{
			// FilterType is assigned first because both description lookups below switch on it.
			FilterType = filterType;
			SettingsDescription = GetSettingsDescription();
			SearchDescription = GetSearchDescription();
			OpenSettingsCommand = new RelayCommand(OpenSettings);
			ClearSettingsToDefaultsCommand = new RelayCommand(ClearSettings);
		}

		/// <summary>
		/// Drops every subscriber at once by nulling the events, so the owner need not remove its
		/// handlers for the item to stop raising them.
		/// </summary>
		public void Dispose()
		{
			SettingsCleared = null;
			SettingsOpened = null;
		}

		private string GetSettingsDescription()
		{
			switch (FilterType)
			{
				case SearchFilterType.FootPath:
					return Localization.Strings.Plugins.InteractiveSearch.Filters.EnablePositionSearch;
				case SearchFilterType.LineDetect:
					return Localization.Strings.Plugins.InteractiveSearch.Filters.EnableCrossLineSearch;
				default:
					return string.Empty;
			}
		}

		private string GetSearchDescription()
		{
			switch (FilterType)
			{
				case SearchFilterType.FootPath:
					return Localization.Strings.Plugins.InteractiveSearch.Filters.PositionSearch;
				case SearchFilterType.LineDetect:
					return Localization.Strings.Plugins.InteractiveSearch.Filters.LineCrossSearch;
				default:
					return string.Empty;
			}
		}

		private string GetSearchTextHint()
		{
			switch (FilterType)
			{
				case SearchFilterType.FootPath:
					return Localization.Strings.Plugins.InteractiveSearch.Filters.EnablePositionSearchHint;
				case SearchFilterType.LineDetect:
					return Localization.Strings.Plugins.InteractiveSearch.Filters.EnableLineCrossSearchHint;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// The command parameter is ignored; the event carries this item's FilterType, so one owner
		/// handler can serve every item.
		/// </summary>
		private void ClearSettings(object o)
		{
			SettingsCleared?.Invoke(FilterType);
		}

		private void OpenSettings(object o)
		{
			SettingsOpened?.Invoke(FilterType);
		}
	}
}
