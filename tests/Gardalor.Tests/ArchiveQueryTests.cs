using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using Xunit;

namespace Gardalor.Tests
{
    public class ArchiveQueryTests
    {
        [Fact]
        public void SelectedChannelsBecomeOneGroupOfComparisonsAndAllAddsNone()
        {
            var options = new RawQueryOptions();
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();

            RawQueryOptionsHelper.AddComparison(options, 2, ArchiveDbDataComparisonTypes.Equal,
                SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { first, second }));
            RawQueryOptionsHelper.AddComparison(options, 3, ArchiveDbDataComparisonTypes.Equal, SelectedItems<EventCategories>.CreateAll());

            Assert.Equal(1, options.ComparisonsCount);
            List<RawQueryOptionsItem> group = options.GetComparison(0);
            Assert.Equal(new object[] { first, second }, group.Select(i => i.Data));
            Assert.All(group, i => Assert.Equal("=", i.DbDataComparisonTypesString));
            Assert.Empty(options.GetComparison(1));
        }

        [Fact]
        public void EachComparisonTypeHasItsOperator()
        {
            Assert.Equal("<=", RawQueryOptionsItem.GetStringByDbDataComparisonTypes(ArchiveDbDataComparisonTypes.SmallerOrEqual));
            Assert.Equal(">=", RawQueryOptionsItem.GetStringByDbDataComparisonTypes(ArchiveDbDataComparisonTypes.MoreOrEqual));
            Assert.Equal("NOT IN", RawQueryOptionsItem.GetStringByDbDataComparisonTypes(ArchiveDbDataComparisonTypes.NotIn));
            Assert.Throws<ArgumentException>(() => RawQueryOptionsItem.GetStringByDbDataComparisonTypes((ArchiveDbDataComparisonTypes)99));
        }

        [Fact]
        public void MultiItemComparisonTakesOnlyInAndNotIn()
        {
            var options = new RawQueryOptions();
            SelectedItems<EventCategories> categories = SelectedItems<EventCategories>.CreateSelective(EventCategories.Common, EventCategories.Info);

            Assert.Throws<ArgumentException>(() =>
                RawQueryOptionsHelper.AddMultiItemComparison(options, 1, ArchiveDbDataComparisonTypes.Equal, categories));
            RawQueryOptionsHelper.AddMultiItemComparison(options, 1, ArchiveDbDataComparisonTypes.In, categories);
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, options);
            stream.Position = 0;

            RawQueryOptionsItem item = Assert.Single(((RawQueryOptions)new BinaryFormatter().Deserialize(stream)).GetComparison(0));
            Assert.Equal(new object[] { EventCategories.Common, EventCategories.Info }, ((IEnumerable<object>)item.Data).ToArray());
        }

        [Fact]
        public void ClearDropsComparisonsAndOrderButKeepsUpdates()
        {
            var options = new RawQueryOptions { Limit = 10, Offset = 5 };
            options.AddComparison(1, ArchiveDbDataComparisonTypes.Like, "a%");
            options.AddOrderBy(0, true);
            options.AddUpdate(4, "x");

            options.Clear();

            Assert.Equal(0, options.ComparisonsCount);
            Assert.Empty(options.Comparisons);
            Assert.Equal(0, options.OrderCount);
            Assert.Null(options.Limit);
            Assert.Equal(5, options.Offset);
            Assert.Equal("x", options.UpdateMap[4]);
        }
    }
}
