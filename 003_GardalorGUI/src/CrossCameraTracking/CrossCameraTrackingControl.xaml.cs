/*
 * Declares a contract that picks the position at which a CrossCameraMotionObjectModel is inserted
 * into a list of MO objects.
 */
using Gardalor.Analysis.TrackerNS;
using GUISDK.Controls;
using GUISDK.Database;
using GUISDK.Images;
using GUISDK.Tracking;
using GUISDK.Tracking.UI.TimelineView;
using GUISDK.Utils;
using Localization;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI.CrossCameraTracking
{
    public interface ICrossCameraTrackingPatternAdder
    {
        /// <summary>
        /// Returns an index into objects, and the rule for choosing it is left to each implementer.
        /// </summary>
        int GetIndexForObjectInserting(IList<MO> objects, CrossCameraMotionObjectModel objectForInsert);
    }
}
