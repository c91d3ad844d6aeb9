using System.Collections.Generic;
using Gardalor.Analysis;

namespace Gardalor.Archiving
{
    public class IndexVisualiser : IIndexVisualiser
    {
        public IndexObjectColors GetObjectColors(MotionObjectIndex index, double colorDistance)
        {
            return new IndexObjectColors
            {
                OtherColors = new List<System.Windows.Media.Color>(index.Colors),
                IsClassified = index.GetObjectClass() != PossibleClasses.Unknown,
                ColorDistance = colorDistance
            };
        }
    }
}
