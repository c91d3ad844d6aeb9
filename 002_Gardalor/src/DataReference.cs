/*
 * Reference counting for a shared disposable object. Every DataReference made from one constructor
 * call shares a private container whose count starts at 1; CreateReferencedCopy increments it and
 * returns a new handle, each Dispose decrements it, and the data is disposed when the count
 * reaches zero.
 */
using System;
using System.Threading;

namespace Gardalor
{
    public interface IDataReference<out T> : IDisposable
    {
        IDataReference<T> CreateReferencedCopy();

        T GetData();
    }

    public class DataReference<T> : IDataReference<T> where T : class, IDisposable
    {
        private readonly T _data;

        private readonly ReferencedDataContainer _container;

        public DataReference(T data)
        {
            _container = new ReferencedDataContainer(data);
            _data = data;
        }

        private DataReference(T data, ReferencedDataContainer container)
        {
            _container = container;
            _data = data;
        }

        public T GetData()
        {
            return _data;
        }

        public IDataReference<T> CreateReferencedCopy()
        {
            _container.AddReference();
            return new DataReference<T>(_data, _container);
        }

        public void Dispose()
        {
            // Each handle is disposed once; a second Dispose takes a count owned by another
            // handle. E.g. the original plus two copies gives 3, and the third Dispose disposes
            // the data.
            _container.DelReference();
        }

        private class ReferencedDataContainer
        {
            private int _totalRefCount;

            private readonly T _data;

            public ReferencedDataContainer(T data)
            {
                _totalRefCount = 1;
                _data = data;
            }

            internal void AddReference()
            {
                Interlocked.Increment(ref _totalRefCount);
            }

            internal void DelReference()
            {
                int newReferencesCount = Interlocked.Decrement(ref _totalRefCount);
                if (newReferencesCount == 0) DisposeData();
            }

            private void DisposeData()
            {
                lock (_data)
                {
                    _totalRefCount = 1;
                    if (_data != null) _data.Dispose();
                }
            }
        }
    }
}
