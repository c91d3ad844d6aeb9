using GUISDK.Helpers;

namespace Gardalor.GUI.Gis.MainView
{
    public class TargetAngleLineViewModel : BaseViewModel
    {
        public TargetAngleLineParameters TargetAngleLineParameters
        {
            get { return NotifyPropertyGet(() => TargetAngleLineParameters); }
            set { NotifyPropertySet(() => TargetAngleLineParameters, value); }
        }
    }
}
