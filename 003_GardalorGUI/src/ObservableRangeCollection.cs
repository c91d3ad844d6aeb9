/*
 * ObservableCollection that adds, inserts or removes many items with one Reset notification
 * instead of one per item. It writes straight to the protected Items list, so no per-item events
 * fire, and listeners rebuild their whole view after each call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Gardalor.GUI
{
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection)
            :base(collection)
        {
        }

        public void AddRange(IEnumerable<T> collection)
        {
            foreach (T item in collection)
            {
                Items.Add(item);
            }

            // Reset is raised even when the input is empty.
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Inserts in the given order starting at position, which must lie between 0 and Count:
        /// inserting [a, b] at 2 puts a at index 2 and b at index 3.
        /// </summary>
        public void InsertRange(IList<T> collection, int position)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                Items.Insert(i + position, collection[i]);
            }

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void RemoveRange(IEnumerable<T> collection)
        {
            foreach (T item in collection)
            {
                // Removes only the first equal occurrence of each item, and items that are absent
                // are skipped.
                Items.Remove(item);
            }

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
