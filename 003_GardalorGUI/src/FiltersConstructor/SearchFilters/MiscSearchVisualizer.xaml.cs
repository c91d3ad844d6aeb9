using Gardalor.Search;

namespace Gardalor.GUI.FiltersConstructor.SearchFilters
{
    internal partial class MiscSearchVisualizer : SearchFilterBaseUc
    {
        public MiscSearchVisualizer()
        {
            InitializeComponent();
        }
    }
}
