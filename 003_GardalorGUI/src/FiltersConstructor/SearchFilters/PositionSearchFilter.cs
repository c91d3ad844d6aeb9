using System;
using System.Threading.Tasks;
using System.Windows.Media;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Search;
using CommonTools.Indexing;
using GUISDK.Themes;
using Localization;

namespace Gardalor.GUI.FiltersConstructor.SearchFilters
{
    internal class PositionSearchFilter : SharedSearchFilterBase
    {
        private readonly ArchiveGetFrameHelper _archiveGetFrameHelper;
        private readonly PositionSearchFilterSettings _searchFilterSettings = new PositionSearchFilterSettings();

        public PositionSearchFilter(ArchiveGetFrameHelper archiveGetFrameHelper)
        {
            _archiveGetFrameHelper = archiveGetFrameHelper ?? throw new ArgumentNullException(nameof(archiveGetFrameHelper));
        }

        public override SearchFilterSettingsBase Settings => _searchFilterSettings;

        public override SearchFilterBaseUc SettingsUc => new AreaSearchVisualizer(_archiveGetFrameHelper, false)
        {
            DataContext = _searchFilterSettings
        };

        public override SearchFilterType GetFilterType() => SearchFilterType.PositionFilter;

        public override bool HasSettings => true;

        public override bool IsReady => _searchFilterSettings.IsReady;

        public override string Name => Strings.Plugins.InteractiveSearch.Filters.PositionSearch;

        public override PathGeometry PathData => PathIconDictionary.GetGeometryByName("PositionSearch24Px");

        public override string NonReadyMessage => Strings.Plugins.InteractiveSearch.Filters.EnablePositionSearch;

        public override void ResetSampleSearch()
        {
            _searchFilterSettings.Zone = System.Windows.Rect.Empty;
        }

        protected override Task ApplyFilterToSearchParamsInternalAsync(InteractiveSearchParams searchFramePartParams)
        {
            if (_searchFilterSettings.IsReady)
            {
                searchFramePartParams.IndexatorParams.Zones.Add(_searchFilterSettings.Zone);
            }

            return Task.CompletedTask;
        }
    }
}
