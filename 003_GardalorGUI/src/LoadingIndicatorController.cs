using System;
using System.Threading;

namespace Gardalor.GUI
{
    /// <summary>
    /// Управляет индикатором загрузки: показывает сразу или после задержки, если ожидание к тому времени не кончилось.
    /// </summary>
    public class LoadingIndicatorController : IDisposable
    {
        private const int DefaultShowDelayMs = 500;

        private readonly ILoadingIndicator _loadingIndicator;
        private readonly int _showDelayMs;
        private readonly object _sync = new object();
        private Timer _delayTimer;
        private bool _isShown;

        public LoadingIndicatorController(ILoadingIndicator loadingIndicator, int showDelayMs = DefaultShowDelayMs)
        {
            _loadingIndicator = loadingIndicator ?? throw new ArgumentNullException(nameof(loadingIndicator));
            _showDelayMs = showDelayMs;
        }

        public void Show()
        {
            lock (_sync)
            {
                StopTimer();
                ShowIndicator();
            }
        }

        public void ShowAfterDelay()
        {
            lock (_sync)
            {
                if (_isShown || _delayTimer != null)
                {
                    return;
                }

                _delayTimer = new Timer(OnDelayElapsed, null, _showDelayMs, Timeout.Infinite);
            }
        }

        public void Hide()
        {
            lock (_sync)
            {
                StopTimer();
                if (!_isShown)
                {
                    return;
                }

                _isShown = false;
                _loadingIndicator.HideLoadingIndicator();
            }
        }

        public void Dispose()
        {
            Hide();
        }

        private void OnDelayElapsed(object state)
        {
            lock (_sync)
            {
                if (_delayTimer == null)
                {
                    return;
                }

                StopTimer();
                ShowIndicator();
            }
        }

        private void ShowIndicator()
        {
            if (_isShown)
            {
                return;
            }

            _isShown = true;
            _loadingIndicator.ShowLoadingIndicator();
        }

        private void StopTimer()
        {
            _delayTimer?.Dispose();
            _delayTimer = null;
        }
    }
}
