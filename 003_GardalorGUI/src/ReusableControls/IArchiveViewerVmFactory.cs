/*
 * Service factory that creates archive viewer wrapper view models.
 */
using Gardalor.GUI.ReusableControls;

namespace Gardalor.GUI.ReusableControls
{
	public interface IArchiveViewerVmFactory : IService
	{
		IArchiveViewerWrapperVm Create();
	}
}
