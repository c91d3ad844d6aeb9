using System;
using System.Collections.Generic;
using System.Windows;
using Gardalor.Analysis;

namespace Gardalor.Archiving.InteractiveSearch
{
    [Serializable]
    public class IndexatorSearchParams
    {
        public List<PossibleClasses> TypeOfObjects { get; } = new List<PossibleClasses>();

        public List<int> SubTypeOfObjects { get; } = new List<int>();

        public List<IndexatorPattern> ObjectPatterns { get; } = new List<IndexatorPattern>();

        public List<IndexatorPattern> ObjectPatternsInterCameraSearchOfLastSearch { get; set; }

        public List<Rect> Zones { get; } = new List<Rect>();

        public List<Point[]> Lines { get; } = new List<Point[]>();
    }
}
