using System;

namespace Gardalor.GUI
{
    public class InteractiveSearchConfigProvider : IInteractiveSearchConfigProvider
    {
        private readonly MotionObjectsSearchConfig _motionObjectsSearchConfig;

        public InteractiveSearchConfigProvider(MotionObjectsSearchConfig motionObjectsSearchConfig)
        {
            _motionObjectsSearchConfig = motionObjectsSearchConfig ?? throw new ArgumentNullException(nameof(motionObjectsSearchConfig));
        }

        public MotionObjectsSearchConfig GetInteractiveSearchConfig()
        {
            return _motionObjectsSearchConfig;
        }
    }
}
