using System;
using Gardalor.Config;
using Gardalor.GUI;
using Xunit;

namespace Gardalor.Tests
{
    public class UserSecMapsTests
    {
        [Fact]
        public void ChecksShowTheGroupsMapsAndChangingThemAllowsOrForbidsTheMap()
        {
            var first = new SecMap { Id = Guid.NewGuid() };
            var second = new SecMap { Id = Guid.NewGuid() };
            var config = new CommonConfig { SecMaps = { first, second } };
            var group = new UserGroup { Id = Guid.NewGuid() };
            var otherGroup = new UserGroup { Id = Guid.NewGuid() };
            config.AllowSecMap(group.Id, first);

            var viewModel = new UserSecMapsViewModel(config, group);
            Assert.True(viewModel.UserGroupProfiles[0].IsMapChecked);
            Assert.False(viewModel.UserGroupProfiles[1].IsMapChecked);

            viewModel.UserGroupProfiles[0].IsMapChecked = false;
            viewModel.UserGroupProfiles[1].IsMapChecked = true;

            Assert.False(config.UserGroupHasSecMap(group.Id, first));
            Assert.True(config.UserGroupHasSecMap(group.Id, second));
            Assert.False(config.UserGroupHasSecMap(otherGroup.Id, second));
        }
    }
}
