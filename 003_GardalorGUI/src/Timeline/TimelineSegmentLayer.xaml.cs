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
        }
    }
}
