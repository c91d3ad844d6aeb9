using System.Collections.Generic;
using System.Windows.Media;

namespace Gardalor.Archiving
{
    public class IndexObjectColors
    {
        public List<Color> OtherColors { get; set; }

        public bool IsClassified { get; set; }

        public double ColorDistance { get; set; }
    }
}
