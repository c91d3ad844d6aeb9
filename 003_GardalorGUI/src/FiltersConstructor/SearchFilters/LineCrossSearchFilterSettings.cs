using System.Windows;
using Gardalor.Search;

namespace Gardalor.GUI.FiltersConstructor.SearchFilters
{
    /// <summary>
    /// Линия на кадре (в долях его ширины и высоты), которую пересёк объект.
    /// </summary>
    internal class LineCrossSearchFilterSettings : SearchFilterSettingsBase
    {
        public Point Start { get; set; }

        public Point End { get; set; }

        public override bool NotEquals(SearchFilterSettingsBase otherSettings)
        {
            return !(otherSettings is LineCrossSearchFilterSettings other) || other.Start != Start || other.End != End;
        }

        public override bool IsActive => Start != End;

        public override bool IsReady => IsActive;
    }
}
