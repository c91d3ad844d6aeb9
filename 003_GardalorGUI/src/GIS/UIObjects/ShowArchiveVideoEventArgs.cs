/*
 * Plain data holder pairing a camera model with an alarm state; UiEventsProxy's ShowArchiveVideo
 * event delivers it to subscribers.
 */
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.UIServices.Factory;
using System.Windows.Controls;

namespace Gardalor.GUI.Gis.UIObjects
{
    public sealed class ShowArchiveVideoEventArgs
    {
        public CameraObjectModel CameraObjectModel { get; set; }

        public AlarmStateModel AlarmState { get; set; }
    }
}
