/*
 * For one user group, makes a checkable entry for every map in the common config, checked when the
 * group already has that map. Each later change of a check is written back to the config as an
 * allow or a forbid for that group, so the collection and the config stay in step.
 */
using System;
using System.Collections.ObjectModel;
using Gardalor.Config;
using Gardalor.GUI;

namespace Gardalor.GUI
{
    public class UserSecMapsViewModel
    {
        private readonly CommonConfig _commonConfig;
        private readonly UserGroup _currentGroup;

        public ObservableCollection<CheckableSecMap> UserGroupProfiles { get; set; }

        public UserSecMapsViewModel(CommonConfig commonConfig, UserGroup currentGroup)
        {
            // The collection is created here and filled only in this constructor; maps added to
            // the config later do not appear.
            UserGroupProfiles = new ObservableCollection<CheckableSecMap>();
            _commonConfig = commonConfig;
            UserGroupProfiles.Clear();

            _currentGroup = currentGroup;

            foreach (var secMap in _commonConfig.SecMaps)
            {
                var ismapchecked = _commonConfig.UserGroupHasSecMap(_currentGroup.Id, secMap);
                // IsMapChecked is set in the initializer before the handler is attached, so the
                // initial state is not written back to the config.
                var checkableSecMap = new CheckableSecMap
                                      {
                                          IsMapChecked = ismapchecked,
                                          UserGroupSecMap = secMap
                                      };
                checkableSecMap.IsSelectedChanged += checkableSecMap_IsSelectedChanged;
                UserGroupProfiles.Add(checkableSecMap);
            }
        }

        /// <summary>
        /// Only CheckableSecMap entries subscribe to this handler, so the cast of sender always
        /// holds.
        /// </summary>
        void checkableSecMap_IsSelectedChanged(object sender, EventArgs e)
        {
            var secMap = (CheckableSecMap) sender;
            // Checked maps are allowed for the group and unchecked maps are forbidden, using the
            // group id taken at construction.
            if (secMap.IsMapChecked)
            {
                _commonConfig.AllowSecMap(_currentGroup.Id, secMap.UserGroupSecMap);
            }
            else
            {
                _commonConfig.ForbidSecMap(_currentGroup.Id, secMap.UserGroupSecMap);
            }
        }
    }
}
