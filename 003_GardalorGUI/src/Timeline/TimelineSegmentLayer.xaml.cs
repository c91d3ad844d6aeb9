namespace Gardalor.GUI.Timeline
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Логика взаимодействия для TimelineSegmentLayer.xaml
    /// </summary>
    public partial class TimelineSegmentLayer : UserControl
    {
        public TimelineSegmentLayer()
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
