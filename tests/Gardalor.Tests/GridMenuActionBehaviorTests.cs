using System;
using Gardalor.GUI;
using Xunit;

namespace Gardalor.Tests
{
    public class GridMenuActionBehaviorTests
    {
        private class FixedPlace : IPlaceFinder
        {
            public int Index;

            public int GetPlaceIndex() => Index;
        }

        [Fact]
        public void BehaviorAsksItsFinderForThePlaceEachTime()
        {
            var finder = new FixedPlace { Index = 3 };
            var behavior = new GridMenuActionBehavior(finder);

            Assert.Equal(3, behavior.GetPlaceIndex());
            finder.Index = 7;
            Assert.Equal(7, behavior.GetPlaceIndex());
        }

        [Fact]
        public void BehaviorNeedsAFinder()
        {
            Assert.Equal("placeFinder", Assert.Throws<ArgumentNullException>(() => new GridMenuActionBehavior(null)).ParamName);
        }
    }
}
