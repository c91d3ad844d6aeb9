using System;
using System.Collections.Generic;
using Xunit;

namespace Gardalor.Tests
{
    public class BuffersTests
    {
        private class CountingStorage : IReusableStorage<byte>
        {
            public readonly List<byte[]> Released = new List<byte[]>();

            public byte[] AcquireData(int size)
            {
                return new byte[size];
            }

            public void ReleaseData(byte[] array)
            {
                Released.Add(array);
            }
        }

        private class Disposable : IDisposable
        {
            public int DisposeCount;

            public void Dispose()
            {
                DisposeCount++;
            }
        }

        private class Slot : IReusable<Slot, int>, IFillable<int>
        {
            public int Value;

            public int DisposeCount;

            public void Fill(int filledData)
            {
                Value = filledData;
            }

            public bool TryFill(int filledData)
            {
                Fill(filledData);
                return true;
            }

            public Slot GetData()
            {
                return this;
            }

            public void Dispose()
            {
                DisposeCount++;
            }
        }

        [Fact]
        public void DistributorGivesEachConsumerItsOwnSlot()
        {
            var distributor = new DataDistributor<Slot, int>(2);

            IDataReference<Slot> first = distributor.GetNewDataRef(100);
            IDataReference<Slot> second = distributor.GetNewDataRef(200);

            Assert.Equal(100, first.GetData().Value);
            Assert.Equal(200, second.GetData().Value);
        }

        [Fact]
        public void ASlotsSecondUseKeepsACopysData()
        {
            var distributor = new DataDistributor<Slot, int>(1);
            distributor.GetNewDataRef(100).Dispose();

            IDataReference<Slot> frame = distributor.GetNewDataRef(200);
            IDataReference<Slot> copy = frame.CreateReferencedCopy();
            frame.Dispose();
            distributor.GetNewDataRef(300);
            Assert.Equal(200, copy.GetData().Value);
            Assert.Equal(1, copy.GetData().DisposeCount);

            copy.Dispose();
            Assert.Equal(2, copy.GetData().DisposeCount);
        }

        [Fact]
        public void DisposingACopyOfAFilledDataReferenceKeepsTheOriginalsData()
        {
            var reference = new FilledDataReference<Slot, int>();
            reference.TryFill(100);

            reference.CreateReferencedCopy().Dispose();
            Assert.Equal(0, reference.GetData().DisposeCount);

            reference.Dispose();
            Assert.Equal(1, reference.GetData().DisposeCount);
        }

        [Fact]
        public void ReusableArrayGoesBackToItsStorageWhenTheLastConsumerLeaves()
        {
            var storage = new CountingStorage();
            var array = new ReusableArray<byte>(storage, 8);
            array.AddConsumers(1);

            array.DelConsumers(1);
            Assert.Empty(storage.Released);

            array.DelConsumers(1);
            Assert.Same(array.Data, Assert.Single(storage.Released));
        }

        [Fact]
        public void DataReferenceDisposesTheDataOnceAllCopiesAreDisposed()
        {
            var data = new Disposable();
            var reference = new DataReference<Disposable>(data);
            var copy = reference.CreateReferencedCopy();

            reference.Dispose();
            Assert.Equal(0, data.DisposeCount);

            copy.Dispose();
            Assert.Equal(1, data.DisposeCount);
        }
    }
}
