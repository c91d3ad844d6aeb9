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
    internal class LineCrossSearchFilter : SharedSearchFilterBase
    {
        private readonly ArchiveGetFrameHelper _archiveGetFrameHelper;
        private readonly LineCrossSearchFilterSettings _searchFilterSettings = new LineCrossSearchFilterSettings();

        public LineCrossSearchFilter(ArchiveGetFrameHelper archiveGetFrameHelper)
        {
            _archiveGetFrameHelper = archiveGetFrameHelper ?? throw new ArgumentNullException(nameof(archiveGetFrameHelper));
        }

        public override SearchFilterSettingsBase Settings => _searchFilterSettings;

        public override SearchFilterBaseUc SettingsUc => new AreaSearchVisualizer(_archiveGetFrameHelper, true)
        {
            DataContext = _searchFilterSettings
        };

        public override SearchFilterType GetFilterType() => SearchFilterType.LineCross;

        public override bool HasSettings => true;

        public override bool IsReady => _searchFilterSettings.IsReady;

        public override string Name => Strings.Plugins.InteractiveSearch.Filters.LineCrossSearch;

        public override PathGeometry PathData => PathIconDictionary.GetGeometryByName("LineCrossSearch24Px");

        public override string NonReadyMessage => Strings.Plugins.InteractiveSearch.Filters.EnableCrossLineSearch;

        public override void ResetSampleSearch()
        {
            _searchFilterSettings.Start = _searchFilterSettings.End = default(System.Windows.Point);
        }

        protected override Task ApplyFilterToSearchParamsInternalAsync(InteractiveSearchParams searchFramePartParams)
        {
            if (_searchFilterSettings.IsReady)
            {
                searchFramePartParams.IndexatorParams.Lines.Add(new[] { _searchFilterSettings.Start, _searchFilterSettings.End });
            }

            return Task.CompletedTask;
        }
    }
}
