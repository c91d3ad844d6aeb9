/*
 * Answers permission questions for the signed-in user by reading flags from that user's group.
 * Each property calls a private getter that reads AuthBase.CurrentUser again on every access, so
 * the answer follows whoever is current at that moment and nothing is cached. A missing user or a
 * missing group always gives false.
 */
using Gardalor.Config;
using Gardalor.Support;

namespace Gardalor.GUI
{
    internal class PluginClientRights : IPluginClientRights
    {
        /// <summary>
        /// Reads the group's analyst-plugin editing flag, and is false without a user or group.
        /// </summary>
        public bool CanAccessEditingAnalystPluginsInClient
        {
            get { return GetCanAccessEditingAnalystPluginsInClient(); }
        }

        public bool CanUseDatabase
        {
            get { return GetCanUseDatabase(); }
        }

        public bool CanUseReports
        {
            get { return GetCanAccessReports(); }
        }

        public bool CanEditParkingZoneCount
        {
            get { return GetCanEditParkingZoneCount(); }
        }

        private bool GetCanAccessEditingAnalystPluginsInClient()
        {
            User currentUser = AuthBase.CurrentUser;

            if (currentUser == null)
            {
                return false;
            }

            UserGroup group = currentUser.Group;

            if (group == null)
            {
                return false;
            }

            // The comparison with true means only an explicit true grants access; any other value
            // gives false.
            return group.CanAccessEditingAnalystPluginsInClient == true;
        }

        private bool GetCanUseDatabase()
        {
            User currentUser = AuthBase.CurrentUser;

            if (currentUser == null)
            {
                return false;
            }

            UserGroup group = currentUser.Group;

            if (group == null)
            {
                return false;
            }

            return group.CanUseDatabase;
        }

        private bool GetCanAccessReports()
        {
            // The null-conditional check covers both a missing user and a missing group in one
            // test.
            if (AuthBase.CurrentUser?.Group == null)
            {
                return false;
            }

            return AuthBase.CurrentUser.Group.CanAccessReports;
        }


        private bool GetCanEditParkingZoneCount()
        {
            if (AuthBase.CurrentUser?.Group == null)
            {
                return false;
            }

            // Like the reports check, it falls back to false without a user or group.
            return AuthBase.CurrentUser.Group.CanEditParkingZoneCount;
        }
    }
}
