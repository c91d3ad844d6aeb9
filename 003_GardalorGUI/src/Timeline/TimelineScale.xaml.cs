/*
 * Scale control whose width changes reuse the segment layer's handler, copying the new pixel width
 * into the bound view model's division count.
 */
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
            SizeChanged += TimelineSegmentLayer.OnLayerSizeChanged;
        }
    }
}
