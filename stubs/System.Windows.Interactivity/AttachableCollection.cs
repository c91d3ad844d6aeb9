// Stand-in for the System.Windows.Interactivity library: a collection that is attached to an
// element and attaches each item it holds to that element, also items added or removed later.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    public abstract class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject
        where T : DependencyObject, IAttachedObject
    {
        private readonly List<T> _attachedItems = new List<T>();
        private DependencyObject _associatedObject;

        internal AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public DependencyObject AssociatedObject
        {
            get
            {
                ReadPreamble();
                return _associatedObject;
            }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
            {
                return;
            }

            if (_associatedObject != null)
            {
                throw new InvalidOperationException("The collection is already attached to another element.");
            }

            WritePreamble();
            _associatedObject = dependencyObject;
            WritePostscript();

            foreach (T item in this)
            {
                AttachItem(item);
            }
        }

        public void Detach()
        {
            foreach (T item in _attachedItems.ToArray())
            {
                DetachItem(item);
            }

            WritePreamble();
            _associatedObject = null;
            WritePostscript();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (T item in _attachedItems.ToArray())
                {
                    if (!Contains(item))
                    {
                        DetachItem(item);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    DetachItem(item);
                }
            }

            foreach (T item in this)
            {
                AttachItem(item);
            }
        }

        private void AttachItem(T item)
        {
            if (_associatedObject == null || _attachedItems.Contains(item))
            {
                return;
            }

            _attachedItems.Add(item);
            item.Attach(_associatedObject);
        }

        private void DetachItem(T item)
        {
            if (!_attachedItems.Remove(item))
            {
                return;
            }

            item.Detach();
        }
    }
}
