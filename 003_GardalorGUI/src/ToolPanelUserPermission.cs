using System;
using Gardalor.Config;

namespace Gardalor.GUI
{
    internal class ToolPanelUserPermission
    {
        private readonly IUserAuthenticationService _userAuthenticationService;
        private readonly ICommonConfigReader _commonConfigReader;

        public ToolPanelUserPermission(IUserAuthenticationService userAuthenticationService, ICommonConfigReader commonConfigReader)
        {
            _userAuthenticationService = userAuthenticationService ?? throw new ArgumentNullException(nameof(userAuthenticationService));
            _commonConfigReader = commonConfigReader ?? throw new ArgumentNullException(nameof(commonConfigReader));
        }

        public bool IsUnifiedSearchEnabled()
        {
            var group = _userAuthenticationService.CurrentUser?.Group;
            return group != null && group.CanAccessSearch;
        }

        public bool IsPlansEnabled()
        {
            if (_userAuthenticationService.CurrentUser?.Group == null || !_commonConfigReader.ConfigExists)
            {
                return false;
            }

            var plans = _commonConfigReader.GetCommonConfig()?.Plans;
            return plans != null && plans.Count > 0;
        }

        public bool IsGisEnabled()
        {
            var group = _userAuthenticationService.CurrentUser?.Group;
            return group != null && group.CanAccessGis;
        }
    }
}
