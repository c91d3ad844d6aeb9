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
            SizeChanged += OnLayerSizeChanged;
        }

        /// <summary>
        /// Деления шкалы слоя или шкалы времени - пиксели ее ширины.
        /// </summary>
        internal static void OnLayerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is TimelineBaseElementVm layerVm)
            {
                layerVm.ScaleDivisionsCount = e.NewSize.Width;
            }
        }
    }
}
