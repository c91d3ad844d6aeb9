using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.GUI;
using GUISDK;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class UnifiedLogTests
    {
        [Fact]
        public void TheNextPageFromTheLastRowListsTheBoundaryEventOnce()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            var helper = new UnifiedLogHelper(null, null, server.ConfigController, server.ArchiveEventsReader, null, null, null);
            helper.BuildChannelsTree(new ChannelTreeTests.Tree());
            helper.BuildEventsTree();
            helper.BuildInitiatorsTree();
            helper.BuildCategoriesTree();
            var provider = new UnifiedLogArchiveProvider(server.ArchiveEventsReader);
            provider.SetParams(new UnifiedLogEventsSearchParams(helper.GrubChannels(), helper.GrubEventCategories(), helper.GrubEvents(),
                null, null, helper.GrubInitiatorTypes(), helper.GrubEventInitiatorIds(), false), helper);
            var rows = new List<IScrollableListViewItem>();
            var statuses = new List<StatusOfArchiveRequest>();
            // The journal's list keeps the rows of a page that it does not hold yet, and asks the next page from its last row.
            provider.NewItemsFromArchive += items => rows.AddRange(items.Where(item => !rows.Contains(item)).ToList());
            provider.EndOfItems += statuses.Add;

            provider.GetArchiveItemsSortByDesc(null, provider.ArchiveRequestCount);
            provider.GetArchiveItemsSortByDesc(rows.Last().DateTime, provider.ArchiveRequestCount);

            Assert.Equal(new[] { StatusOfArchiveRequest.ItemsRetrievedSuccessfully, StatusOfArchiveRequest.NotEnoughItems }, statuses.ToArray());
            Assert.Equal(9, rows.Count);
            Assert.Single(rows, row => row.DateTime == new DateTime(2026, 12, 1, 9, 15, 0, DateTimeKind.Utc).ToLocalTime());
        }

        [Fact]
        public void TheOperatorsChannelsTreeOffersNoChannelWhoseArchiveIsForbiddenToIt()
        {
            var authentication = new UserAuthenticationService();
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, authentication);
            server.ConfigController.SetCommonConfig(server.Configuration.CommonConfig);
            authentication.SetAuthenticated(new ConnectionData { User = server.Configuration.Users.Single(u => u.Name == "operator") },
                AuthenticationMode.LocalServer);
            Support.AuthBase.Initialize(authentication);
            try
            {
                var helper = new UnifiedLogHelper(null, null, server.ConfigController, server.ArchiveEventsReader, null, null, null);
                helper.BuildChannelsTree(new ChannelTreeTests.Tree());

                // Parking's archive is forbidden to the operators; the server room's live video only.
                Assert.Equal(new[] { "Entrance", "Server room" },
                    helper.GrubChannels().Items.Select(id => server.Configuration.CommonConfig.ChannelsConfig.GetChannel(id).Name).OrderBy(n => n));
            }
            finally
            {
                Support.AuthBase.Initialize(new UserAuthenticationService());
            }
        }
    }
}
