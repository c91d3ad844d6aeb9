using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.GUI;
using Xunit;

namespace Gardalor.Tests
{
    public class SearchTests
    {
        [Fact]
        public void LastObjectsAreKeptPerPageAsCopies()
        {
            var pages = new LastObjectsPerPage();
            var channel = Guid.NewGuid();
            var last = new Dictionary<Guid, FramePartLink> { { channel, new FramePartLink { srcid = channel } } };

            pages.Add(last);
            last.Clear();

            Assert.Equal(1, pages.PagesCount);
            Assert.Null(pages.GetLastObjects(0));
            Assert.Equal(channel, pages.GetLastObjects(1)[channel].srcid);
        }
    }
}
