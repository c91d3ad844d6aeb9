using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace Gardalor.GUI
{
    /// <summary>
    /// Показывает панель воспроизведения архива при движении мыши и сворачивает её, когда мышь долго не двигается.
    /// </summary>
    internal class ArchivePlayPanelController : IDisposable
    {
        private static readonly TimeSpan HideDelay = TimeSpan.FromSeconds(3);

        private readonly IArchivePlayPanel _archivePlayPanel;
        private readonly DispatcherTimer _hideTimer;

        public ArchivePlayPanelController(IArchivePlayPanel archivePlayPanel)
        {
            _archivePlayPanel = archivePlayPanel;
            _hideTimer = new DispatcherTimer { Interval = HideDelay };
            _hideTimer.Tick += OnHideTimerTick;
        }

        public void ShowArchivePlayPanel()
        {
            _archivePlayPanel.ShowPlayPanel();
            _hideTimer.Stop();
            _hideTimer.Start();
        }

        public void ShowArchivePlayPanel(object sender, MouseEventArgs e)
        {
            ShowArchivePlayPanel();
        }

        public void CollapseArchivePlayPanel()
        {
            _hideTimer.Stop();
            _archivePlayPanel.CollapsePlayPanel();
        }

        public void Dispose()
        {
            _hideTimer.Stop();
            _hideTimer.Tick -= OnHideTimerTick;
        }

        private void OnHideTimerTick(object sender, EventArgs e)
        {
            CollapseArchivePlayPanel();
        }
    }
}
