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
    internal class FaceSearchFilterBase : SearchFilterBase
    {
        private readonly MotionSearchFilterSettings _searchFilterSettings = new MotionSearchFilterSettings();

        public override SearchFilterSettingsBase Settings => _searchFilterSettings;

        public override SearchFilterBaseUc SettingsUc => null;

        public override SearchFilterType GetFilterType() => SearchFilterType.FaceFilter;

        public override bool IsReady => true;

        public override string Name => Strings.GUI.ArchiveSearch.FaceClassName;

        public override PathGeometry PathData => PathIconDictionary.GetGeometryByName("Face32Px");

        public override string NonReadyMessage => Strings.GUI.ArchiveSearch.Filters.MessageColorSearch;

        public override void ResetSampleSearch()
        {
        }

        protected override Task ApplyFilterToSearchParamsInternalAsync(InteractiveSearchParams searchFramePartParams)
        {
            searchFramePartParams.IndexatorParams.TypeOfObjects.Add(PossibleClasses.Face);
            return Task.CompletedTask;
        }
    }
}
