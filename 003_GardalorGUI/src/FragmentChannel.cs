using System.Collections.Generic;
using System.Windows.Media;
using Gardalor.NewArchive;

namespace Gardalor.GUI
{
    public class FragmentChannel
    {
        public List<RecordFragment> FragmentsList { get; set; } = new List<RecordFragment>();

        public Brush Fill { get; set; }
    }
}
