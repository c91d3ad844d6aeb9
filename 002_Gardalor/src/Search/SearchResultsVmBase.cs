/*
 * Bindable view models for a search result list. SearchResultsVm raises PropertyChanged only on a
 * real change and declares the list operations subclasses supply; SearchResultsVmBase<T> backs the
 * list with a private ObservableCollection shown read-only and posts adds and clears to the UI
 * dispatcher.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace Gardalor.Search
{
    public abstract class SearchResultsVm : INotifyPropertyChanged
    {
        private bool _isUseContextMenu;
        private DataTemplate _resultsDataTemplate;
        public Action<ISearchResult> SearchResultFound { get; set; }

        public bool IsUseContextMenu
        {
            get { return _isUseContextMenu; }
            set
            {
                if (value == _isUseContextMenu) return;
                _isUseContextMenu = value;
                OnPropertyChanged("IsUseContextMenu");
            }
        }

        public DataTemplate ResultsDataTemplate
        {
            get { return _resultsDataTemplate; }
            set
            {
                // Reference comparison, so assigning a distinct but equal template still raises
                // PropertyChanged.
                if (ReferenceEquals(_resultsDataTemplate, value)) return;
                _resultsDataTemplate = value;
                OnPropertyChanged("ResultsDataTemplate");
            }
        }

        protected abstract void SetGroupMode();

        public void SetDataTemplates(DataTemplate tileDataTemplate)
        {
            ResultsDataTemplate = tileDataTemplate;
        }

        public abstract void Clear();

        public abstract int ElementsCount { get; }

        public abstract ReadOnlyObservableCollection<object> ElementsSource { get; }

        public abstract DateTime RemoveElementWithMaxTime();

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means an unsubscribe on another thread between the
            // check and the call cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public abstract class SearchResultsVmBase<T> : SearchResultsVm
    {
        /// <summary>
        /// Wraps ElementsOc, so views see its changes but cannot modify the list through it.
        /// </summary>
        protected readonly ReadOnlyObservableCollection<object> Elements;

        protected readonly ObservableCollection<object> ElementsOc = new ObservableCollection<object>();

        public SearchResultsVmBase()
        {
            Elements = new ReadOnlyObservableCollection<object>(ElementsOc);
        }

        public override ReadOnlyObservableCollection<object> ElementsSource
        {
            get { return Elements; }
        }

        public override int ElementsCount
        {
            // Counts what the UI thread has applied; right after AddElement the queued add may not
            // be counted yet.
            get { return ElementsSource.Count; }
        }

        public virtual void AddElement(T element)
        {
            Action<object> action = ElementsOc.Add;
            // BeginInvoke queues the add and returns at once, so any thread may call this while
            // the collection changes only on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(action, element);
        }

        public override void Clear()
        {
            Action action = ElementsOc.Clear;
            // Queued behind adds already posted at the same priority, so those land before the
            // clear.
            Application.Current.Dispatcher.BeginInvoke(action);
        }
    }
}
