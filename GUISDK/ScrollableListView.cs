using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GUISDK
{
    /// <summary>
    /// A list that pages items in from an archive provider as it is scrolled to its end and takes live items
    /// from a real-time provider.
    /// </summary>
    public class ScrollableListView : UserControl, IDisposable
    {
        private readonly ObservableCollection<IScrollableListViewItem> _items = new ObservableCollection<IScrollableListViewItem>();
        private readonly ListView _listBox = new ListView();
        private IScrollableListViewArchiveProvider _archiveProvider;
        private IScrollableListViewRealTimeProvider _realTimeProvider;
        private bool _isRequesting;
        private bool _isEndReached;

        public ScrollableListView()
        {
            _listBox.ItemsSource = _items;
            _listBox.SelectionChanged += (sender, args) =>
            {
                if (_listBox.SelectedItem is IScrollableListViewItem item)
                {
                    SelectionChanged?.Invoke(item);
                }
            };
            _listBox.MouseDoubleClick += (sender, args) =>
            {
                var container = ItemsControl.ContainerFromElement(_listBox, args.OriginalSource as DependencyObject);
                if (container != null && _listBox.ItemContainerGenerator.ItemFromContainer(container) is IScrollableListViewItem item)
                {
                    ItemDoubleClick?.Invoke(item);
                }
            };
            _listBox.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
            Content = _listBox;
        }

        public event Action<IScrollableListViewItem> SelectionChanged;

        public event Action<IScrollableListViewItem> ItemDoubleClick;

        public event Action EndingRequest;

        public bool UseCache { get; set; }

        public bool SortDesc { get; set; }

        public IScrollableListViewItem SelectedItem => _listBox.SelectedItem as IScrollableListViewItem;

        public ViewBase View
        {
            get { return _listBox.View; }
            set { _listBox.View = value; }
        }

        public IScrollableListViewRealTimeProvider ScrollableListViewRealTimeProvider
        {
            get { return _realTimeProvider; }
            set
            {
                if (_realTimeProvider != null)
                {
                    _realTimeProvider.NewItemCame -= OnNewItemCame;
                }

                _realTimeProvider = value;
                if (_realTimeProvider != null)
                {
                    _realTimeProvider.NewItemCame += OnNewItemCame;
                }
            }
        }

        public IEnumerable<IScrollableListViewItem> GetItems()
        {
            return _items.ToList();
        }

        public void StartSearch(IScrollableListViewArchiveProvider archiveProvider)
        {
            StopSearch();
            _items.Clear();
            _isEndReached = false;
            _archiveProvider = archiveProvider;
            _archiveProvider.NewItemsFromArchive += OnNewItemsFromArchive;
            _archiveProvider.EndOfItems += OnEndOfItems;
            RequestNext();
        }

        public void StopSearch()
        {
            if (_archiveProvider == null)
            {
                return;
            }

            _archiveProvider.NewItemsFromArchive -= OnNewItemsFromArchive;
            _archiveProvider.EndOfItems -= OnEndOfItems;
            (_archiveProvider as IDisposable)?.Dispose();
            _archiveProvider = null;
            _isRequesting = false;
        }

        public void Dispose()
        {
            StopSearch();
            ScrollableListViewRealTimeProvider = null;
        }

        private void RequestNext()
        {
            if (_archiveProvider == null || _isRequesting || _isEndReached || _items.Count >= _archiveProvider.MaxItemsCountInLogic)
            {
                return;
            }

            _isRequesting = true;
            var last = _items.LastOrDefault();
            if (SortDesc)
            {
                _archiveProvider.GetArchiveItemsSortByDesc(last?.DateTime, _archiveProvider.ArchiveRequestCount);
            }
            else
            {
                _archiveProvider.GetArchiveItemsSortByAsc(last?.DateTime, _archiveProvider.ArchiveRequestCount);
            }
        }

        private void OnNewItemsFromArchive(List<IScrollableListViewItem> items)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var item in items.Where(i => !_items.Contains(i)))
                {
                    _items.Add(item);
                }
            }));
        }

        private void OnEndOfItems(StatusOfArchiveRequest status)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _isRequesting = false;
                if (status == StatusOfArchiveRequest.NotEnoughItems)
                {
                    _isEndReached = true;
                    EndingRequest?.Invoke();
                }
            }));
        }

        private void OnNewItemCame(List<IScrollableListViewItem> items)
        {
            if (!UseCache)
            {
                return;
            }

            Dispatcher.BeginInvoke(new Action(() =>
            {
                for (var i = 0; i < items.Count; i++)
                {
                    _items.Insert(i, items[i]);
                }
            }));
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.ExtentHeight > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight)
            {
                RequestNext();
            }
        }
    }
}
