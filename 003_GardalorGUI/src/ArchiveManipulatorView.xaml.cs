namespace Gardalor.GUI
{
    using System.Windows.Controls;

    /// <summary>
    /// Панель управления воспроизведением архива: вид модели ArchiveManipulatorViewModel.
    /// </summary>
    public partial class ArchiveManipulatorView : UserControl
    {
        public ArchiveManipulatorView()
        {
            InitializeComponent();
        }
    }
}
