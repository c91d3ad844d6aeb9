using GUISDK.Helpers;

namespace GUISDK
{
    public class TreeViewModel : BaseViewModel
    {
        public object ModelContent
        {
            get { return NotifyPropertyGet(() => ModelContent); }
            set { NotifyPropertySet(() => ModelContent, value); }
        }
    }
}
