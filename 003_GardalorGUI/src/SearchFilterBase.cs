using System;
using System.Threading.Tasks;
using System.Windows.Media;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Search;
using CommonTools.Indexing;

namespace Gardalor.GUI
{
    abstract class SearchFilterBase : SearchFilterSdkBase, IDisposable
    {
        public bool IsActive { get; set; }

        public virtual bool HasSettings => false;

        public abstract bool IsReady { get; }

        public abstract string Name { get; }

        public abstract PathGeometry PathData { get; }

        public abstract string NonReadyMessage { get; }

        public abstract SearchFilterType GetFilterType();

        public abstract void ResetSampleSearch();

        public async Task ApplyFilterToSearchParamsAsync(InteractiveSearchParams searchFramePartParams)
        {
            if (!IsActive)
                return;

            if (searchFramePartParams.IndexatorParams == null)
                searchFramePartParams.IndexatorParams = new IndexatorSearchParams();

            await ApplyFilterToSearchParamsInternalAsync(searchFramePartParams);
        }

        protected abstract Task ApplyFilterToSearchParamsInternalAsync(InteractiveSearchParams searchFramePartParams);

        public override void SaveSettings()
        {
        }

        public override void CancelSettings()
        {
        }

        public override void ClearSettings()
        {
            ResetSampleSearch();
        }

        public event Action SettingsChanged;

        protected void OnFilterSettingsChanged()
        {
            SettingsChanged?.Invoke();
        }

        public virtual void Dispose()
        {
        }
    }
}
