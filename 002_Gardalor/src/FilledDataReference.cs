/*
 * Joins the reusable slot with reference counting: a FilledDataReference holds a FilledData inside
 * a DataReference, TryFill and GetData pass through to that slot, and Dispose releases one count.
 */
using System;

namespace Gardalor
{
    public interface IReusable<out T, in TInfo> : IDisposable
        where T : class, IFillable<TInfo>, IDisposable, new()
    {
        bool TryFill(TInfo filledData);

        T GetData();
    }

    public class FilledDataReference<T, TInfo> : IReusable<T, TInfo>, IDataReference<T>
        where T : class, IFillable<TInfo>, IDisposable, new()
    {
        private readonly IDataReference<FilledData<T, TInfo>> _dataReference;

        private FilledDataReference(IDataReference<FilledData<T, TInfo>> dataReference)
        {
            _dataReference = dataReference;
        }


        public bool TryFill(TInfo filledData)
        {
            return _dataReference.GetData().TryFill(filledData);
        }

        /// <summary>
        /// Each new instance gets its own slot and a reference with count 1; FilledData's
        /// constructor builds the slot's T.
        /// </summary>
        public FilledDataReference()
        {
            var filledData = new FilledData<T, TInfo>();
            _dataReference = new DataReference<FilledData<T, TInfo>>(filledData);
        }

        public IDataReference<T> CreateReferencedCopy()
        {
            return new FilledDataReference<T, TInfo>(_dataReference.CreateReferencedCopy());
        }

        public T GetData()
        {
            return _dataReference.GetData().GetData();
        }

        public void Dispose()
        {
            _dataReference.Dispose();
        }
    }
}
