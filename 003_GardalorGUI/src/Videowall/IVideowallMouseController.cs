/*
 * Told when the monitor switches to external or to local, and raises mouse offsets as two ints.
 */
using System;

namespace Gardalor.GUI.Videowall
{
    internal interface IVideowallMouseController
    {
        void MonitorChangedToExternal();
        void MonitorChangedToLocal();
        event Action<int, int> MouseOffsetGot;
    }
}
