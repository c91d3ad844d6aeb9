/*
 * Hands out filled data from a fixed pool with one slot more than the maximum consumer count;
 * GetNewDataRef tries the slots in order and returns the first that accepts the fill.
 */
namespace Gardalor
{
    public class DataDistributor<T, TInfo>
        where T : class, IReusable<T, TInfo>, IFillable<TInfo>, new()
    {
        private readonly int _bufferLength;

        private readonly FilledDataReference<T, TInfo>[] _filledDataBuffer;

        public DataDistributor(int maxConsumers)
        {
            // E.g. maxConsumers 3 gives 4 slots.
            _bufferLength = maxConsumers + 1;
            _filledDataBuffer = new FilledDataReference<T, TInfo>[_bufferLength];

            for (int i = 0; i < _bufferLength; i++)
            {
                _filledDataBuffer[i] = new FilledDataReference<T, TInfo>();
            }
        }

        public IDataReference<T> GetNewDataRef(TInfo filledData)
        {
            int i;
            for (i = 0; i < _bufferLength; i++)
            {
                if (_filledDataBuffer[i].TryFill(filledData)) break;
            }
            return _filledDataBuffer[i];
        }
    }
}
