namespace Gardalor.GUI.Timeline
{
    using System.Windows.Controls;

    /// <summary>
    /// Панель ТАЛ: вид модели TimelinePanelVm.
    /// </summary>
    public partial class TimelinePanel : UserControl
    {
        public TimelinePanel()
        {
            InitializeComponent();
        }
    }
}
