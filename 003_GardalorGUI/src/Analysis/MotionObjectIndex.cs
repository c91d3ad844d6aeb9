using System.Collections.Generic;
using System.Windows.Media;

namespace Gardalor.Analysis
{
    public class MotionObjectIndex
    {
        public PossibleClasses ObjectClass { get; set; }

        public List<Color> Colors { get; } = new List<Color>();

        public PossibleClasses GetObjectClass()
        {
            return ObjectClass;
        }
    }
}
