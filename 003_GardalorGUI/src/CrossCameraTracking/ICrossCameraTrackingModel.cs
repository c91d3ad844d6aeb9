using System;
using System.Collections.Generic;

namespace Gardalor.GUI.CrossCameraTracking
{
    internal interface ICrossCameraTrackingModel
    {
        event Action<CrossCameraMotionObjectModel> RecievedNewPatternWithIndex;

        event Action CrossCameraSearchFinished;

        event Action CrossCameraSearchNoArchive;

        bool CanGoForward { get; }

        bool CanGoBackward { get; }

        void AbortRequest();

        void RequestNewPatterns(bool forward, List<CrossCameraMotionObjectModel> selectedPatterns);

        void RequestPatternsInCurrentInterval(List<CrossCameraMotionObjectModel> selectedPatterns);

        DateTime GetCurrentStepStartTime();

        DateTime GetCurrentStepEndTime();

        double GetMinutesFromFirstObject();
    }
}
