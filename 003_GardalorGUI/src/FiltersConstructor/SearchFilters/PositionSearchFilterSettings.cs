using System.Windows;
using Gardalor.Search;

namespace Gardalor.GUI.FiltersConstructor.SearchFilters
{
    /// <summary>
    /// Область кадра (в долях его ширины и высоты), в которой был объект.
    /// </summary>
    internal class PositionSearchFilterSettings : SearchFilterSettingsBase
    {
        public Rect Zone { get; set; } = Rect.Empty;

        public override bool NotEquals(SearchFilterSettingsBase otherSettings)
        {
            return !(otherSettings is PositionSearchFilterSettings other) || other.Zone != Zone;
        }

        public override bool IsActive => !Zone.IsEmpty && Zone.Width > 0 && Zone.Height > 0;

        public override bool IsReady => IsActive;
    }
}
