using System;

namespace Gardalor
{
    /// <summary>
    /// Хранит свою ссылку на последний отданный объект.
    /// </summary>
    public class ObjectKeeper<T> where T : SharedMemoryVideoFrame
    {
        private readonly object _locker = new object();
        private T _object;

        public ObjectKeeper(T obj)
        {
            _object = obj;
        }

        public void SetObject(T obj)
        {
            T copy = (T)obj?.AddReference();
            lock (_locker)
            {
                _object?.Dispose();
                _object = copy;
            }
        }

        public T GetObjectCopy()
        {
            lock (_locker)
            {
                return (T)_object?.AddReference();
            }
        }

        public void ClearObject()
        {
            lock (_locker)
            {
                _object?.Dispose();
                _object = null;
            }
        }
    }
}
