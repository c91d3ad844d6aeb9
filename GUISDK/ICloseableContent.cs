using System;

namespace GUISDK
{
    public interface ICloseableContent
    {
        event Action Closed;

        bool TryClose();
    }
}
