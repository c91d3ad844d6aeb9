using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI.Timeline
{
    public partial class TimelineMarksLayer : UserControl
    {
        public TimelineMarksLayer()
        {
            InitializeComponent();
            SizeChanged += OnSizeChanged;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (DataContext is TimelineBaseElementVm layerVm)
            {
                layerVm.ScaleDivisionsCount = e.NewSize.Width;
            }
        }
    }
}
