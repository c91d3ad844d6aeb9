// Stand-in for the server's client library: the plans of the configuration have no images, so
// there is nothing to download and nothing cached to remove.
using System;
using System.Collections.Generic;
using Gardalor.ClientServer;
using Gardalor.Config;

namespace Server
{
    internal class PlanImagesProvider : IPlanImagesProvider
    {
        public void LoadPlanImages(List<SecPlan> plans, Guid configId, string serverUrls, AuthInfo authInfo)
        {
        }

        public void RemoveNonActualPlanImages(List<SecPlan> plans, Guid configId)
        {
        }
    }
}
