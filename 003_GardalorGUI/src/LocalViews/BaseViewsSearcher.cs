/*
 * Filters a collection of view models by name as the user types in a shared search box, and
 * reports the result the user picks. On construction the searcher subscribes to the search model's
 * delayed-text and selection events. Dispose must be called to unsubscribe, drop this searcher's
 * own listeners and close the search.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GUISDK;
using GUISDK.Helpers;

namespace Gardalor.GUI.LocalViews
{
	public class BaseViewsSearcher : IDisposable
	{
		public event Action<BaseViewVm> SearchItemSelected; 

		private readonly SearchVm _searchVm;
		private readonly ObservableRangeCollection<BaseViewModel> _searchResult;

		public BaseViewsSearcher(ObservableCollection<BaseViewVm> items, SearchVm searchVm)
		{
			Items = items;
			_searchVm = searchVm;
			_searchResult = searchVm.SearchListContent;

			_searchVm.TextChangedDelayed += SearchViews;
			_searchVm.SearchItemSelected += OnSearchedItemClicked;
		}
		
		public ObservableCollection<BaseViewVm> Items { get; set; }

		public void Dispose()
		{
			_searchVm.TextChangedDelayed -= SearchViews;
			_searchVm.SearchItemSelected -= OnSearchedItemClicked;

			SearchItemSelected = null;
			_searchVm.CloseSearch();
		}

		private void OnSearchedItemClicked(BaseViewModel selectedItem)
		{
			var baseViewVm = selectedItem as BaseViewVm;

			if(baseViewVm == null)
				return;

			SearchItemSelected?.Invoke(baseViewVm);
			
			_searchVm.CloseSearch();
		}

		private void SearchViews(object sender, EventArgs eventArgs)
		{
			// When no items are set, the previous results are left as they are.
			if (Items == null)
				return;

			var text = _searchVm.Text.ToLower();

			if (string.IsNullOrEmpty(text))
			{
				_searchResult.Clear();
				return;
			}

			var filteredItems = new List<BaseViewVm>();
			foreach (var item in Items)
			{
				// Matching is a lower-cased substring test on the name; for example, "cam" matches
				// "Main Camera".
				if (item.Name.ToLower().Contains(text.ToLower()))
					filteredItems.Add(item);
			}

			_searchResult.Clear();
			_searchResult.AddRange(filteredItems);
		}
	}
}
