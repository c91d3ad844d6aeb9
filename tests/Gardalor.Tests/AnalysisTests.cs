using System;
using System.Collections.Generic;
using Gardalor.Analysis;
using Xunit;

namespace Gardalor.Tests
{
    public class AnalysisTests
    {
        private class BytesIndex : Index
        {
            private readonly Guid _formatId;

            public byte[] Bytes;

            public BytesIndex(Guid formatId, params byte[] bytes)
            {
                _formatId = formatId;
                Bytes = bytes;
            }

            public override Guid FormatId => _formatId;

            public override bool IsEmpty => Bytes.Length == 0;

            protected override bool DeserializeRoutine(byte[] indexData)
            {
                Bytes = indexData;
                return true;
            }

            protected override byte[] SerializeRoutine() => Bytes;

            protected override double CompareToRoutine(Index obj, List<string> log) => 1;
        }

        [Fact]
        public void IndexIsReadBackOnlyInItsOwnFormat()
        {
            Guid format = Guid.NewGuid();
            byte[] serialized = new BytesIndex(format, 1, 2, 3).Serialize();

            var sameFormat = new BytesIndex(format);
            Assert.True(sameFormat.Deserialize(serialized));
            Assert.Equal(new byte[] { 1, 2, 3 }, sameFormat.Bytes);

            var otherFormat = new BytesIndex(Guid.NewGuid());
            Assert.False(otherFormat.Deserialize(serialized));
            Assert.Equal(-2, otherFormat.CompareTo(sameFormat, null));
        }
    }
}
