using System;

namespace Gardalor.DirectView.Base
{
    public interface IDirectViewDeviceBuffer
    {
        IntPtr ComPointer { get; }
    }
}
