/*
 * Code-behind for the motion filter's settings control; it only loads its XAML.
 */
using Gardalor.Search;

namespace Gardalor.GUI
{
    /// <summary>
    /// Interaction logic for MotionSearchVisualizer.xaml
    /// </summary>
    public partial class MotionSearchVisualizer : SearchFilterBaseUc
    {
		public MotionSearchVisualizer()
        {
            InitializeComponent();
        }
    }
}
