/*
 * Builds the marks layer and reuses TimelineSegmentLayer's size-change handler for it.
 */
using System.Windows.Controls;

namespace Gardalor.GUI.Timeline
{
    public partial class TimelineMarksLayer : UserControl
    {
        public TimelineMarksLayer()
        {
            InitializeComponent();
            SizeChanged += TimelineSegmentLayer.OnLayerSizeChanged;
        }
    }
}
