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
