using System;
using System.Threading;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    public class SearchVm : BaseViewModel, IDisposable
    {
        private static readonly TimeSpan TextChangeDelay = TimeSpan.FromMilliseconds(300);

        private readonly SynchronizationContext _synchronizationContext;
        private readonly Timer _delayTimer;

        public SearchVm()
        {
            _synchronizationContext = SynchronizationContext.Current;
            _delayTimer = new Timer(OnDelayElapsed);
            SearchListContent = new ObservableRangeCollection<BaseViewModel>();
            SearchListContent.CollectionChanged += (sender, args) => IsSearchOpened = SearchListContent.Count > 0;
        }

        public event EventHandler TextChangedDelayed;

        public event Action<BaseViewModel> SearchItemSelected;

        public ObservableRangeCollection<BaseViewModel> SearchListContent { get; }

        public string Text
        {
            get { return NotifyPropertyGet(() => Text) ?? string.Empty; }
            set
            {
                NotifyPropertySet(() => Text, value);
                if (_synchronizationContext == null)
                    TextChangedDelayed?.Invoke(this, EventArgs.Empty);
                else
                    _delayTimer.Change(TextChangeDelay, Timeout.InfiniteTimeSpan);
            }
        }

        public bool IsSearchOpened
        {
            get { return NotifyPropertyGet(() => IsSearchOpened); }
            set { NotifyPropertySet(() => IsSearchOpened, value); }
        }

        public BaseViewModel SelectedItem
        {
            get { return NotifyPropertyGet(() => SelectedItem); }
            set
            {
                NotifyPropertySet(() => SelectedItem, value);
                if (value != null)
                    SearchItemSelected?.Invoke(value);
            }
        }

        public void CloseSearch()
        {
            _delayTimer.Change(Timeout.Infinite, Timeout.Infinite);
            SearchListContent.Clear();
            NotifyPropertySet(() => SelectedItem, null);
            NotifyPropertySet(() => Text, string.Empty);
        }

        public void Dispose()
        {
            _delayTimer.Dispose();
        }

        private void OnDelayElapsed(object state)
        {
            _synchronizationContext.Post(s => TextChangedDelayed?.Invoke(this, EventArgs.Empty), null);
        }
    }
}
