using System.Windows.Threading;

namespace GUISDK
{
    public static class SDKCommon
    {
        public static DispatcherPriority DefaultPluginDispatcherPriority => DispatcherPriority.Background;
    }
}
