/*
 * Works around WPF tablet input by using reflection to reach the framework's internal stylus
 * handling and remove each registered tablet device. The method is static and turns every
 * exception into a warning, so a failure leaves tablet support as it was.
 */
using Gardalor.Config;
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

namespace Gardalor.GUI
{
    public class SensorScreenHelper
    {
        public static void FixWpfTabletSupportProblems()
        {
            try
            {
                IMcLogger logger = Logger.Get("Application_DebugTableDevice");
                if (Environment.OSVersion.Version < new Version(6, 1))
                {
                    //runing on Windows Vista or before
                    return;
                }
                if (Tablet.TabletDevices.Count <= 0)
                {
                    // no tablets
                    return;
                }
                logger.LogDebug(string.Format("Get and remove all table devices [count:{0}]", Tablet.TabletDevices.Count));

                // StylusLogic is a non-public property of InputManager.Current; if reflection
                // cannot find it, the exception lands in the catch below.
                object stylusLogic = typeof(InputManager).InvokeMember(
                    "StylusLogic",
                    BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
                    null,
                    InputManager.Current,
                    null);

                if (stylusLogic != null)
                {
                    Type type = stylusLogic.GetType();
                    DateTime start = DateTime.UtcNow;
                    int timeout = 5000;//5 second
                    // The time limit ends the loop after about five seconds if removals never
                    // bring the count to zero.
                    while (Tablet.TabletDevices.Count > 0 && !DateTime.UtcNow.Timeout(start, timeout, true))
                    //removed all devices or timeout
                    {
                        logger.LogDebug(string.Format("Device count {0} Remove device...", Tablet.TabletDevices.Count));
                        // Index 0 is passed on every pass, removing the first remaining device
                        // each time until none are left.
                        type.InvokeMember(
                            "OnTabletRemoved",
                            BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic,
                            null,
                            stylusLogic,
                            new object[]
                            {
                            (uint)0
                            });
                    }
                }
            }
            catch (Exception e)
            {
                e.LogAsWarn("stylus exception");
            }
        }
    }
}
