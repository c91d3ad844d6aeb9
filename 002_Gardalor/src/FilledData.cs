/*
 * Reusable slot that owns one T created at construction. TryFill refills it under a lock, and
 * Dispose disposes the data and clears the in-use flag under that same lock, so a fill and a
 * release never interleave.
 */
using System;

namespace Gardalor
{
    public interface IFillable<in TInfo>
    {
        void Fill(TInfo filledData);
    }

    public class FilledData<T, TInfo> : IReusable<T, TInfo>
        where T : class, IFillable<TInfo>, IDisposable, new()
    {
        private readonly T _data;

        private readonly object _locker;

        private bool _isUsed;

        public FilledData()
        {
            _locker = new object();
            _isUsed = false;
            _data = new T();
        }

        public bool TryFill(TInfo filledData)
        {
            lock (_locker)
            {
                // A slot flagged in use refuses the fill and returns false.
                if (_isUsed) return false;
                _data.Fill(filledData);
                return _isUsed = true;
            }
        }

        public T GetData()
        {
            return _data;
        }

        public void Dispose()
        {
            lock (_locker)
            {
                _data.Dispose();
                _isUsed = false;
            }
        }
    }
}
