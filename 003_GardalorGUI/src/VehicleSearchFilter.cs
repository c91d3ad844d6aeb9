/*
 * Vehicle search filter that owns a settings control whose view model holds the chosen categories,
 * a colour and an optional sample photo, and turns them into indexer search conditions.
 * ResetSampleSearch swaps in a fresh view model and moves both the SettingsChanged subscription
 * and the control's DataContext to it, so the control shows the same model the filter reads. When
 * applied, it adds the vehicle type and selected subtypes, then at most one object pattern: from
 * the sample photo if one is set, otherwise from a chosen palette colour.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gardalor.Analysis;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.GUI.Common;
using Gardalor.Search;
using CommonTools.Indexing;
using GUISDK.Services;
using GUISDK.Themes;
using FDot = System.Windows.Point;
using FSize = System.Windows.Size;
using Localization;
using MacroscopSDK;
using IPluginClientToolSet = Gardalor.IPluginClientToolSet;


namespace Gardalor.GUI
{
    internal class VehicleSearchFilter : SearchFilterWithSeachByPhoto 
    {
        private readonly VideoFrameExtractor _videoFrameExtractor;
        private VehicleSearchVisualizer _vehicleSearchVisualizer;
        private VehicleSearchVisualizerVm _searchVisualizerVm;
        private readonly VehicleSearchFilterSettings _searchFilterSettings;
        private readonly IndexatorPatternGenerator _indexatorPatternGenerator;

        /// <summary>
        /// Both dependencies are required: the extractor goes into every new view model, and the
        /// tool set feeds the pattern generator.
        /// </summary>
        public VehicleSearchFilter(VideoFrameExtractor videoFrameExtractor, IPluginClientToolSet pluginClientToolSet)
        {
            if (videoFrameExtractor == null)
            {
                throw new ArgumentNullException(nameof(videoFrameExtractor));
            }

            if (pluginClientToolSet == null)
            {
                throw new ArgumentNullException(nameof(pluginClientToolSet));
            }

            _videoFrameExtractor = videoFrameExtractor;
            _indexatorPatternGenerator = new IndexatorPatternGenerator(pluginClientToolSet);
            _searchFilterSettings = new VehicleSearchFilterSettings();
            // The control must exist before ResetSampleSearch runs, because that method sets its
            // DataContext.
            _vehicleSearchVisualizer = new VehicleSearchVisualizer();
            ResetSampleSearch();
        }


        public override SearchFilterSettingsBase Settings => _searchFilterSettings;
        public override SearchFilterType GetFilterType() => SearchFilterType.VehicleSample;

        public override bool HasSettings => IsActive;

        public override bool IsReady => _searchFilterSettings.IsReady;

        public override string Name => Strings.GUI.ArchiveSearch.VehicleClassName;

        public override PathGeometry PathData => PathIconDictionary.GetGeometryByName("Cars32Px");

        public override string NonReadyMessage => Strings.GUI.ArchiveSearch.Filters.MessageColorSearch;

        protected override async Task ApplyFilterToSearchParamsInternalAsync(InteractiveSearchParams searchFramePartParams)
        {
            if (searchFramePartParams.IndexatorParams == null)
            {
                searchFramePartParams.IndexatorParams = new IndexatorSearchParams();
            }

            var indexerSearchParams = searchFramePartParams.IndexatorParams;

            // Added without clearing, so object types set by filters applied earlier are kept.
            indexerSearchParams.TypeOfObjects.Add(PossibleClasses.Vehicle);

            // A deferred query that runs inside AddRange below. Categories are stored as their
            // enum integer values; for example, with Car and Truck active, the subtypes gain those
            // two numbers.
            var selectedCategories = _searchVisualizerVm.Categories.Where(c => c.IsActive).Select(c => c.Category);

            indexerSearchParams.SubTypeOfObjects.AddRange(selectedCategories.Cast<int>());

            IndexatorPattern pattern = null;
            // A sample photo takes precedence, so a chosen colour is ignored while a photo is set.
            var sourceImage = _searchVisualizerVm.GetSelectedImageOrDefault();
            if(sourceImage != null)
            {
                var motionIndex = _searchVisualizerVm.GetSelectedIndexOrDefault();
                // Without an archive index, the pattern is computed from the image. With an index,
                // the stored index is serialized directly and no image processing takes place.
                if(motionIndex == null)
                {
                    pattern = await _indexatorPatternGenerator.GetIndexatorPatternFromBitmapSourceOrDefaultAsync(sourceImage, PossibleClasses.Vehicle);
                }
                else
                {
                    TryGetIndexatorPatternFromMotionObjectIndex(motionIndex, PossibleClasses.Motion, out pattern);
                }
                
            }
            else if (!_searchVisualizerVm.IsSelectedColorDefault && _searchVisualizerVm.SelectedSearchType == SearchType.Pallete)
            {
                // A colour is used only when one was actually picked and the palette search type
                // is selected. The generator receives it as a one-element list.
                var colors = new List<Color> { _searchVisualizerVm.SelectedColor };
                pattern = await _indexatorPatternGenerator.GetIndexatorPatternFromColorsOrDefaultAsync(colors, PossibleClasses.Vehicle);
            }

            // When no sample was given or no pattern was produced, only the type and subtype
            // conditions apply.
            if (pattern != null)
            {
                indexerSearchParams.ObjectPatterns.Add(pattern);
            }
        }

        public override SearchFilterBaseUc SettingsUc => _vehicleSearchVisualizer;

        /// <summary>
        /// Detaches from the current view model so it stops calling back into this filter after
        /// disposal.
        /// </summary>
        public override void Dispose()
        {
            if (_searchVisualizerVm != null)
            {
                _searchVisualizerVm.SettingsChanged -= OnFilterSettingsChanged;
            }
            base.Dispose();
        }

        public override void ResetSampleSearch()
        {
            // Null only on the first call, made from the constructor. Later calls detach from the
            // old model so its changes no longer reach this filter.
            if (_searchVisualizerVm != null)
            {
                _searchVisualizerVm.SettingsChanged -= OnFilterSettingsChanged;
            }
            _searchVisualizerVm = new VehicleSearchVisualizerVm(_videoFrameExtractor);
            _searchVisualizerVm.SettingsChanged += OnFilterSettingsChanged;
            _vehicleSearchVisualizer.DataContext = _searchVisualizerVm;
        }

        /// <summary>
        /// Uses the view model that the constructor always creates; the next apply then picks up
        /// this image and index.
        /// </summary>
        public override void SetPhotoForSearch(BitmapSource image, MotionObjectIndex index)
        {
            _searchVisualizerVm.SetArchivePhotoForSearch(image, index);
        }

        /// <summary>
        /// Always sets pattern, so the out value is never null. The channel and time stamp are set
        /// to the empty Guid and DateTime.MinValue rather than taken from the index.
        /// </summary>
        private void TryGetIndexatorPatternFromMotionObjectIndex(MotionObjectIndex index, PossibleClasses objectType, out IndexatorPattern pattern)
        {
            var bytes = index.Serialize();
            pattern = new IndexatorPattern(bytes)
            {
                ChannelId = Guid.Empty,
                TimeStamp = DateTime.MinValue
            };
        }
    }
}
