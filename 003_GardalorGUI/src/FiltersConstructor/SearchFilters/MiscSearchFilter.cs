using System.Threading.Tasks;
using System.Windows.Media;
using Gardalor.Analysis;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Search;
using CommonTools.Indexing;
using GUISDK.Themes;
using Localization;

namespace Gardalor.GUI.FiltersConstructor.SearchFilters
{
    internal class MiscSearchFilter : SearchFilterBase
    {
        private readonly MiscSearchFilterSettings _searchFilterSettings = new MiscSearchFilterSettings();
        private MiscSearchVisualizerVm _searchVisualizerVm;

        public MiscSearchFilter()
        {
            ResetSampleSearch();
        }

        public override SearchFilterSettingsBase Settings => _searchFilterSettings;

        public override SearchFilterBaseUc SettingsUc => new MiscSearchVisualizer { DataContext = _searchVisualizerVm };

        public override SearchFilterType GetFilterType() => SearchFilterType.Other;

        public override bool HasSettings => IsActive;

        public override bool IsReady => _searchFilterSettings.IsReady;

        public override string Name => Strings.GUI.ArchiveSearch.OtherClassName;

        public override PathGeometry PathData => PathIconDictionary.GetGeometryByName("Other32Px");

        public override string NonReadyMessage => Strings.GUI.ArchiveSearch.Filters.MessageOtherSearch;

        public override void ResetSampleSearch()
        {
            _searchFilterSettings.SearchDanger = false;
            _searchFilterSettings.SearchBags = false;
            _searchFilterSettings.SearchAnimals = false;
            _searchVisualizerVm = new MiscSearchVisualizerVm(_searchFilterSettings);
            _searchVisualizerVm.SettingsChanged = OnVisualizerSettingsChanged;
        }

        private void OnVisualizerSettingsChanged()
        {
            _searchFilterSettings.SearchDanger = _searchVisualizerVm.SearchDanger;
            _searchFilterSettings.SearchBags = _searchVisualizerVm.SearchBags;
            _searchFilterSettings.SearchAnimals = _searchVisualizerVm.SearchAnimals;
            OnFilterSettingsChanged();
        }

        protected override Task ApplyFilterToSearchParamsInternalAsync(InteractiveSearchParams searchFramePartParams)
        {
            var types = searchFramePartParams.IndexatorParams.TypeOfObjects;
            if (_searchFilterSettings.SearchDanger)
            {
                types.Add(PossibleClasses.Prohibited);
            }

            if (_searchFilterSettings.SearchBags)
            {
                types.Add(PossibleClasses.Bag);
            }

            if (_searchFilterSettings.SearchAnimals)
            {
                types.Add(PossibleClasses.Animal);
            }

            return Task.CompletedTask;
        }
    }
}
