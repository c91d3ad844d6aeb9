using Gardalor.Config;
using Common;

namespace Gardalor.GUI
{
    internal class PluginClientRights : IPluginClientRights
    {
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
            User currentUser = Global.CurrentUser;

            if (currentUser == null)
            {
                return false;
            }

            UserGroup group = currentUser.Group;

            if (group == null)
            {
                return false;
            }

            return group.CanAccessEditingAnalystPluginsInClient;
        }

        private bool GetCanUseDatabase()
        {
            User currentUser = Global.CurrentUser;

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
            if (Global.CurrentUser?.Group == null)
            {
                return false;
            }

            return Global.CurrentUser.Group.CanAccessReports;
        }


        private bool GetCanEditParkingZoneCount()
        {
            if (Global.CurrentUser?.Group == null)
            {
                return false;
            }

            return Global.CurrentUser.Group.CanEditParkingZoneCount;
        }
    }
}
