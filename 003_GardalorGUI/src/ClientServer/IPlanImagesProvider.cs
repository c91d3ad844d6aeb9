using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.ClientServer
{
    public interface IPlanImagesProvider
    {
        void LoadPlanImages(List<SecPlan> plans, Guid configId, string serverUrls, AuthInfo authInfo);

        void RemoveNonActualPlanImages(List<SecPlan> plans, Guid configId);
    }
}
