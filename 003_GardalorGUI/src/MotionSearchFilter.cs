/*
 * Motion search filter that needs no user input, so it is always ready and shows an empty settings
 * control. When applied, it makes sure indexer parameters exist and replaces the object-type list
 * with a single entry, so every object class is matched.
 */
using System.Threading.Tasks;
using System.Windows.Media;
using Gardalor.Analysis;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.GUI.Common;
using Gardalor.Search;
using CommonTools.Indexing;
using GUISDK.Themes;
using Localization;

namespace Gardalor.GUI
{
	class MotionSearchFilter : SearchFilterBase
	{
		private MotionSearchVisualizer _searchVisualizer;

		private readonly MotionSearchFilterSettings _searchFilterSettings;

		public MotionSearchFilter() 
		{
			_searchFilterSettings = new MotionSearchFilterSettings();
		}

		public override SearchFilterSettingsBase Settings => _searchFilterSettings;
		public override SearchFilterType GetFilterType() => SearchFilterType.Motion;

		/// <summary>
		/// The settings control is offered only while the filter is active, as reported by the base
		/// class.
		/// </summary>
		public override bool HasSettings => IsActive;
		public override bool IsReady => _searchFilterSettings.IsReady;

		public override string Name => Strings.GUI.AlarmInfo.Motion;

		public override PathGeometry PathData => PathIconDictionary.GetGeometryByName("Motion32Px");

		public override string NonReadyMessage => Strings.GUI.ArchiveSearch.Filters.MessageColorSearch;

		/// <summary>
		/// Created lazily on first access and reused after that. ResetSampleSearch drops it, so the
		/// next access builds a fresh control.
		/// </summary>
		public override SearchFilterBaseUc SettingsUc => _searchVisualizer ?? (_searchVisualizer = new MotionSearchVisualizer());

		public override void ResetSampleSearch() => _searchVisualizer = new MotionSearchVisualizer();

		protected override async Task ApplyFilterToSearchParamsInternalAsync(InteractiveSearchParams searchFramePartParams)
		{
			if (searchFramePartParams.IndexatorParams == null)
			{
				searchFramePartParams.IndexatorParams = new IndexatorSearchParams();
			}

			var indexerSearchParams = searchFramePartParams.IndexatorParams;

			// Clearing removes object types added by filters applied earlier, so application order
			// matters: a filter applied after this one can still add types back.
			indexerSearchParams.TypeOfObjects.Clear();
			indexerSearchParams.TypeOfObjects.Add((PossibleClasses)(-1)); // all objects
		}
	}
}
