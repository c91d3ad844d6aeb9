using System.Collections.Generic;
using System.Threading.Tasks;

namespace Gardalor.InputControllers
{
    public interface IInputControllerService
    {
        Task<IEnumerable<IInputController>> FindDevicesAsync(bool runningOnMainMonitor);
    }
}
