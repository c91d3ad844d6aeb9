/*
 * Declares a contract that picks the position at which a CrossCameraMotionObjectModel is inserted
 * into a list of MO objects.
 */
using MO = Gardalor.GUI.CrossCameraTracking.CrossCameraMotionObjectModel;
using System.Collections.Generic;

namespace Gardalor.GUI.CrossCameraTracking
{
    public interface ICrossCameraTrackingPatternAdder
    {
        /// <summary>
        /// Returns an index into objects, and the rule for choosing it is left to each implementer.
        /// </summary>
        int GetIndexForObjectInserting(IList<MO> objects, CrossCameraMotionObjectModel objectForInsert);

        bool IsPatternsEquals(CrossCameraMotionObjectModel first, CrossCameraMotionObjectModel second);
    }
}
