using System;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gardalor.Analysis;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Search;
using CommonTools.Indexing;
using GUISDK.Themes;
using Localization;

namespace Gardalor.GUI.FiltersConstructor.SearchFilters
{
    internal class HumanSearchFilter : SearchFilterWithSeachByPhoto
    {
        private readonly IndexatorPatternGenerator _indexatorPatternGenerator;
        private readonly MotionSearchFilterSettings _searchFilterSettings = new MotionSearchFilterSettings();
        private Func<Task<IndexatorPattern>> _getSamplePattern;

        public HumanSearchFilter(VideoFrameExtractor videoFrameExtractor, IPluginClientToolSet pluginClientToolSet)
        {
            if (videoFrameExtractor == null)
            {
                throw new ArgumentNullException(nameof(videoFrameExtractor));
            }

            _indexatorPatternGenerator = new IndexatorPatternGenerator(pluginClientToolSet);
        }

        public override SearchFilterSettingsBase Settings => _searchFilterSettings;

        public override SearchFilterBaseUc SettingsUc => null;

        public override SearchFilterType GetFilterType() => SearchFilterType.Human;

        public override bool IsReady => true;

        public override string Name => Strings.GUI.ArchiveSearch.HumanClassName;

        public override PathGeometry PathData => PathIconDictionary.GetGeometryByName("Human32Px");

        public override string NonReadyMessage => Strings.GUI.ArchiveSearch.Filters.MessageColorSearch;

        public override void ResetSampleSearch()
        {
            _getSamplePattern = null;
        }

        public override void SetPhotoForSearch(BitmapSource image, MotionObjectIndex index)
        {
            _getSamplePattern = () => index != null
                ? Task.FromResult(new IndexatorPattern(index.Serialize()))
                : _indexatorPatternGenerator.GetIndexatorPatternFromBitmapSourceOrDefaultAsync(image, PossibleClasses.Human);
        }

        protected override async Task ApplyFilterToSearchParamsInternalAsync(InteractiveSearchParams searchFramePartParams)
        {
            searchFramePartParams.IndexatorParams.TypeOfObjects.Add(PossibleClasses.Human);

            var pattern = _getSamplePattern == null ? null : await _getSamplePattern();
            if (pattern != null)
            {
                searchFramePartParams.IndexatorParams.ObjectPatterns.Add(pattern);
            }
        }
    }
}
