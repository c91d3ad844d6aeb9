using System.Collections.Generic;

namespace Gardalor.Archiving
{
    public class ComparisonParameters
    {
        public List<int> ColumnIndexes { get; } = new List<int>();

        public List<ArchiveDbDataComparisonTypes> ComparisonTypes { get; } = new List<ArchiveDbDataComparisonTypes>();

        public List<object> ValueIndexes { get; } = new List<object>();
    }
}
