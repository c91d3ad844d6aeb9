// Stand-in for the server's licence of paid features: GIS is a paid feature and the licence has not
// bought it, so the client keeps GIS hidden.
using Gardalor;

namespace Server
{
    internal class LicensedFeaturesInfo : IDisabledFeaturesInfo
    {
        public bool IsPaidGisFeature()
        {
            return true;
        }
    }
}
