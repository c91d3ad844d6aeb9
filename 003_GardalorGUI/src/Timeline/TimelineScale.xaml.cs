namespace Gardalor.GUI.Timeline
{
    using System.Windows;
    using System.Windows.Controls;
    using GUISDK.Helpers;

    /// <summary>
    /// Логика взаимодействия для TimelineScale.xaml
    /// </summary>
    public partial class TimelineScale : UserControl
    {
        public TimelineScale()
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
