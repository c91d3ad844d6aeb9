using System;

namespace Gardalor.Archiving
{
    public delegate DateTime RemoveMaxTimeFramePartHandler();
}
